using UnityEngine;

public class OffsetController : MonoBehaviour {
    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;
    public PlayerBehaviour rollFunction;
    private float rollTime = 1f;

    // Start is called before the first frame update
    void Start() {
        rollFunction = GetComponent<PlayerBehaviour>();
    }

    public void Update() {
        if (Input.GetMouseButtonDown(0)) {
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        //Swipe mechanism
        if (Input.GetMouseButtonUp(0)) {
            secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
            // Normalizing makes the test depend on direction only, not on swipe length.
            currentSwipe.Normalize();
            // A roll needs a rightward swipe within about 30 degrees of horizontal (|y| under 0.5
            // of the unit vector); a tap gives a zero vector and fails.
            if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
                rollFunction.RollPlayer();
                // A swipe rolls once: the roll is stopped after rollTime seconds.
                rollFunction.Invoke("stopRoll", rollTime);
            }
        }
    }
}

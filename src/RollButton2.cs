/*
 * Each frame, casts a ray from every active touch through the main camera and logs the name of the
 * nearest collider the ray hits.
 */
using UnityEngine;

public class RollButton2 : MonoBehaviour
{
    public PlayerBehaviour playerScr;

    private void Update()
    {
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    Debug.Log(hit.collider.gameObject.name);
                }
            }
        }
    }
}

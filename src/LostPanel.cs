/*
 * Shows the loss panel. On start it shows AdHideParts only when a rewarded ad is available, plays
 * the Activate animation, shows the saved high score and starts draining the circle. When the
 * circle is empty, the continue object is hidden. shutDown starts level building and hides the
 * panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class LostPanel : MonoBehaviour {
    private Animator myAnim;

    public Text HighScore_Text;
    public Image circle;
    public GameObject countinue;
    public GameObject[] AdHideParts;

    void Start() {
        if (AdsManager.IsAvailable(AdType.REWARDED)) {
            foreach (var part in AdHideParts) {
                part.SetActive(true);
            }
        }
        else {
            foreach (var part in AdHideParts) {
                part.SetActive(false);
            }
        }

        myAnim = GetComponent<Animator>();
        myAnim.SetTrigger("Activate");
        HighScore_Text.gameObject.SetActive(true);
        // "F0" formats the score with no decimal places.
        HighScore_Text.text = PointsSystem.S.HighScore.ToString("F0");
        StartCoroutine(circleFill());
    }

    public void DeactivatePanel() {
        myAnim.SetTrigger("Deactivate");
    }

    public void shutDown() {
        LevelSystem.S.StartMakeLevel();
        this.gameObject.SetActive(false);
    }


    public IEnumerator circleFill() {
        while (circle.fillAmount > 0) {
            // The fill drops by 0.1 per second, so a full circle (1) empties in about 10 seconds.
            circle.fillAmount -= 0.1f * Time.deltaTime;
            yield return null;
        }

        countinue.SetActive(false);
        // Sets the fill back to exactly 0, since the last step can leave it below zero.
        circle.fillAmount = 0;
        yield return null;
    }
}

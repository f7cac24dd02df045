/*
 * A pooled pop-up text: StartAnimation activates it, sets the text and fires the animator trigger,
 * and finishAnimation hides it for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpPoints : MonoBehaviour
{
    public Animator TextAnimator;
    public string Trigger;
    public Text TotalPoints_Text;

    public void finishAnimation()
    {
        gameObject.SetActive(false);
    }
    public void StartAnimation(string Num)
    {
        gameObject.SetActive(true);
        TextAnimator.SetTrigger(Trigger);
        TotalPoints_Text.text = Num;
    }
}

/*
 * Shows the ComingSoon object when clicked and hides it two seconds later.
 */
using UnityEngine;

public class Shop : MonoBehaviour
{
    public GameObject ComingSoon;

    public void Clicked()
    {
        ComingSoon.SetActive(true);
        Invoke("Hide", 2);
    }
    void Hide()
    {
        ComingSoon.SetActive(false);
    }

}

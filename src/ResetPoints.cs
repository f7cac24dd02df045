/*
 * Sets the double-points bonus back to zero when a Player- or RollPlayer-tagged collider enters
 * this trigger.
 */
using UnityEngine;

public class ResetPoints : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "RollPlayer")
        {
            PointsSystem.S.doublePoints = 0;
        }
    }
}

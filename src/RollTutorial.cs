/*
 * When a Player-tagged collider enters this trigger, shows the roll button glow if
 * LevelSystem.S.FinishRoll is 0 and hides it otherwise; it is always hidden when the player
 * leaves.
 */
using UnityEngine;

public class RollTutorial : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (LevelSystem.S.FinishRoll == 0)
            {
                LevelSystem.S.rollGlowButton.SetActive(true);
            }
            else
            {
                LevelSystem.S.rollGlowButton.SetActive(false);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            LevelSystem.S.rollGlowButton.SetActive(false);
        }
    }
}

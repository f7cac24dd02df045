/*
 * Turns the player's shield off 0.3 seconds after the shield trigger touches a DeadZone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicShield : MonoBehaviour {
    public PlayerBehaviour playerScrpt;

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "DeadZone") {
            StartCoroutine(waitForDisable());
        }
    }

    private IEnumerator waitForDisable() {
        Debug.Log("gotHere");
        // The short wait keeps the shield on while the player is still inside the hazard.
        yield return new WaitForSeconds(.3f);
        playerScrpt.ShieldOff();
    }
}

/*
 * Logs when an object tagged Player or RollPlayer enters this trigger; turnOn re-enables boxCol.
 */
using UnityEngine;

public class nextLevelCol : MonoBehaviour {
    public Collider boxCol;

    void Start() {
    }

    private void OnTriggerEnter(Collider other) {
        // Both tags are checked because the player switches to RollPlayer while rolling.
        if (other.tag == "Player" || other.tag == "RollPlayer") {
            Debug.Log("enter");
        }
    }

    private void turnOn() {
        boxCol.enabled = true;
    }
}

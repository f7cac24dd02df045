/*
 * Enables the propeller animation and starts a coroutine that moves the stunt object upward once
 * by a single frame's distance, then waits timer seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class openScene : MonoBehaviour {
    public GameObject stunt;
    public float timer;
    public Animator proppeloerAnimator;

    public void StartCoutScene() {
        proppeloerAnimator.enabled = true;
        // The coroutine is started by its name string, so StopCoroutine("startMove") can stop it.
        StartCoroutine("startMove");
    }

    IEnumerator startMove() {
        // This runs once, not every frame, so the object moves only one frame's distance.
        stunt.transform.Translate(0f, 1f * Time.deltaTime, 0f);
        yield return new WaitForSeconds(timer);
    }
}

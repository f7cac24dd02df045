/*
 * Plays the panel's Activate animation on start. The first mouse press that hits no UI element,
 * other than ones tagged IgnoreClicksForUnpause, fires the Deactivate trigger. shutDown starts
 * level building and hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainPanelBehaviour : MonoBehaviour {
    private Animator myAnim;

    private bool deactivating;

    void Start() {
        myAnim = GetComponent<Animator>();
        myAnim.SetTrigger("Activate");
    }

    public void DeactivatePanel() {
        myAnim.SetTrigger("Deactivate");
    }

    public void shutDown() {
        LevelSystem.S.StartMakeLevel();
        this.gameObject.SetActive(false);
    }


    void Update() {
        if (!deactivating && Input.GetMouseButtonDown(0)) {
            GraphicRaycaster raycaster = GetComponentInParent<GraphicRaycaster>();
            // The event data is built without an EventSystem, and the raycast reads only its
            // position.
            PointerEventData ped = new PointerEventData(null);
            ped.position = Input.mousePosition;
            List<RaycastResult> res = new List<RaycastResult>();
            raycaster.Raycast(ped, res);
            foreach (RaycastResult r in res) {
                // Any hit on an element without the tag cancels this press; an empty result list
                // lets the panel close.
                if (!r.gameObject.CompareTag("IgnoreClicksForUnpause")) {
                    Debug.Log("Hit: " + r.gameObject);
                    return;
                }
            }

            // Set once so later presses do not fire the trigger again; nothing here clears it.
            deactivating = true;
            myAnim.SetTrigger("Deactivate");
        }
    }
}

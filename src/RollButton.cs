/*
 * Logs this object's name when the mouse presses on its collider.
 */
using UnityEngine;

public class RollButton : MonoBehaviour
{
    public PlayerBehaviour playerScr;

    private void OnMouseDown()
    {
        Debug.Log(gameObject.name);
    }
    private void OnMouseUp()
    {
    }
    private void OnMouseExit()
    {
    }
}

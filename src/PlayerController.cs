/*
 * Reads multi-touch input each frame. A touch that begins on MovementCollider claims the drag and
 * moves this object vertically toward the touched height, clamped to LimitsY and smoothed. A touch
 * that begins on RollCollider starts a roll and raises the shared audio pitch until release, when
 * a coroutine lowers it again. Each role stores its own finger ID, so one finger can drag while
 * another rolls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private float y = 0;
    public PlayerBehaviour playerScrp;
    public static bool CanPress;
    public bool IsTouching;
    public float Distance;
    private Transform OffsetPoint;
    public Collider MovementCollider;
    public Collider RollCollider;
    /// <summary>
    /// Vertical range for the drag target; Start reassigns it from Verified before any use.
    /// </summary>
    public ClampedFloat LimitsY = new ClampedFloat(-79.0f,51.0f);
    /// <summary>
    /// -1 means no finger owns the drag; it is set to a fingerId when a touch begins on
    /// MovementCollider and returns to -1 on end or cancel.
    /// </summary>
    private int MovementTouchID = -1;
    private int RollTouchID = -1;
    private int pitch;
    private int currentPitch;
    private bool isPitching;
    public static float smooth = 15;

    void Start()
    {
        isPitching = false;
        CanPress = true;
        // A separate scene object holding the clamped target height, which the player eases toward
        // instead of jumping to it.
        OffsetPoint = new GameObject("Offset Point").transform;
        OffsetPoint.position = transform.position; 
        LimitsY = LimitsY.Verified;
    }
    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider == MovementCollider && MovementTouchID == -1)
                    {
                        MovementTouchID = Input.GetTouch(i).fingerId;

                        y = hit.point.y;
                        // Keeps the gap between touch and player so the drag does not snap the
                        // player to the finger: touching at y 5 with the player at 2 stores 3, and
                        // a later hit at 8 targets 5.
                        Distance = y - transform.position.y;
                        IsTouching = true;
                    }
                    if (hit.collider == RollCollider && RollTouchID == -1)
                    {
                        RollTouchID = Input.GetTouch(i).fingerId;
                        
                        //roll
                        isPitching = true;
                        playerScrp.RollPlayer();
                    }
                }
            }
            // Only the finger that owns the drag steers.
            if (Input.GetTouch(i).phase == TouchPhase.Moved && IsTouching == true && Input.GetTouch(i).fingerId == MovementTouchID)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider == MovementCollider)
                    {
                        y = hit.point.y;
                        // The target keeps the grab offset first and is clamped to LimitsY
                        // afterwards.
                        OffsetPoint.SetPositionY(y - Distance);
                        
                        if (OffsetPoint.position.y > LimitsY.Max)
                        {
                            OffsetPoint.Set2DPositionY(LimitsY.Max);
                        }
                        else if (OffsetPoint.position.y < LimitsY.Min)
                        {
                            OffsetPoint.Set2DPositionY(LimitsY.Min);
                        }

                        Vector3 pos = transform.position;
                        // With smooth 15 at 60 fps the factor is 0.25, so each Moved frame closes
                        // a quarter of the remaining gap; frames without movement do not ease at
                        // all.
                        pos.y = Mathf.Lerp(pos.y, OffsetPoint.position.y, smooth * Time.deltaTime);
                        transform.position = pos;
                    }
                }
            }
            // A cancelled touch frees its ID as an ended one does.
            if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled)
            {
                if (Input.GetTouch(i).fingerId == MovementTouchID)
                {
                    MovementTouchID = -1;
                    IsTouching = false;
                }
                else if (Input.GetTouch(i).fingerId == RollTouchID)
                {
                    RollTouchID = -1;
                    isPitching = false;
                    pitch = 1;
                    StartCoroutine(pitchUp());
                    playerScrp.stopRoll();
                }
            }
            
        }
        // While a roll is held, pitch rises 0.01 per frame as long as it is at or below 3, so it
        // can settle just above 3.
        if (isPitching)
        {
            currentPitch = 3; 
            if (PlayerBehaviour.audiosrc.pitch <= currentPitch)
            {
                PlayerBehaviour.audiosrc.pitch += 0.01f;
            }
        }
    }

    public IEnumerator pitchUp()
    {
        // Lowers pitch by 0.1 per frame while it is above 1, so it can end slightly below 1, e.g.
        // 1.05 becomes 0.95 and the loop stops.
        while (PlayerBehaviour.audiosrc.pitch > 1)
        {
            PlayerBehaviour.audiosrc.pitch -= 0.1f;
            yield return null;
        }
        yield return null;
    }
}

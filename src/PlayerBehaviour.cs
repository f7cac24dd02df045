/*
 * Drives the player craft as it circles rotationPoint, and handles its death, respawn, roll boost,
 * shield and time slow. Update moves it each frame until OnCollisionEnter meets a DeadZone with no
 * shield or immunity, which leads to DeadTrigger: the craft breaks into pieces, scoring stops and
 * the dead state is set. Respawn restores that state and grants three seconds of immunity. Roll
 * and slow change speed relative to its current value, and each change is copied to the static
 * CameraFollow.movementSpeed so the camera keeps pace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class PlayerBehaviour : MonoBehaviour {
    public GameObject TimeSlowEffect;
    public GameObject ShieldSkill;
    public BoxCollider myCollider;
    public GameObject Graphics;
    public GameObject GlowParts;
    public GameObject[] trails;
    public GameObject ExplosionDead;
    /// <summary>
    /// Degrees per second of orbit around rotationPoint, since RotateAround takes its angle in
    /// degrees; Respawn sets it back to 6.
    /// </summary>
    public float movementSpeed;
    public Vector3 startPos;
    public GameObject LostCanvas;
    public GameObject WinCanvas;
    public Collider[] tuntParts;
    public Animator myAnim;
    public GameObject rotationPoint;
    public GameObject NextLevelCollider;
    public Camera cam;
    public GameObject refPoint;
    public bool isRolling;
    public Animator propellor;
    public CameraFollow camFollow;
    public GameObject SpeedEffect;
    public GameObject BrokenParts;
    public GameObject ImmuneShield;
    private bool isShielded;

    public float rotationSensetivityUp = 3f;
    public float rotationSensetivityDown = 1f;

    private float rotation;
    private bool IsDead = false;

    private bool canPress= true;
    private Rigidbody rigid;
    private bool playerStartedPlay = false;
    private float timeForSlow=5f;
    private bool isImune = false;
    /// <summary>
    /// Static so PauseMenu can stop and restart the engine sound without a reference; it holds the
    /// AudioSource of the player whose Start ran last.
    /// </summary>
    public static AudioSource audiosrc;


    // Start is called before the first frame update
    void Start()
    {
        audiosrc = GetComponent<AudioSource>();
        Initialize();
        audiosrc.Play();
        // Collected in Start, so it includes this object's own collider, which DeadTrigger skips;
        // Respawn reactivates each one.
        tuntParts = this.GetComponentsInChildren<Collider>();
    }
    

    private void Initialize()
    {
        isShielded = false;
        ExplosionDead.SetActive(false);
        isRolling= false;
        rigid = GetComponent<Rigidbody>();
        // Sets world gravity to zero for every rigidbody in the scene, so neither the player nor
        // the flying pieces fall.
        Physics.gravity= Vector3.zero;
        canPress = true;
        IsDead = false;
    }
    
    void Update()
    {
        if (IsDead== false)
        {
            transform.RotateAround(rotationPoint.transform.position, Vector3.up, movementSpeed*Time.deltaTime);
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // A collision counts only when shield, death and respawn immunity are all off, so later
        // hits after death are ignored.
        if (isShielded == false && IsDead == false && isImune==false)
        {  
              if (other.collider.gameObject.tag == "DeadZone" )
            { 
                audiosrc.Stop();
                ExplosionDead.SetActive(true);
                CameraFollow.movementSpeed = 0;
                camFollow.enabled = false;   
                GlowParts.SetActive(false);
                AudioManager.PlaySound("loss");
                foreach (var trail in trails)
                {
                    trail.SetActive(false);
                }
                DeadTrigger();
            }
        }
    }


    public void Respawn()
    {
        gameObject.SetActive(true);
        ExplosionDead.SetActive(false);
        // These are absolute values, so any earlier roll or slow offsets are dropped.
        CameraFollow.movementSpeed = 6f;
        movementSpeed = 6f;
        PointsSystem.S.timer = true;
        IsDead = false;
        canPress = true;
        audiosrc.Play();
        camFollow.enabled = true;
        myAnim.enabled=true;
        propellor.enabled = true;
        foreach (Transform child in BrokenParts.transform) {
            Destroy(child.gameObject);
        }

        foreach (var trail in trails)
        {
            trail.SetActive(true);
        }

        foreach (var part in tuntParts)
        {
            part.gameObject.SetActive(true);
        }
        // Gives three seconds of immunity while the body is kinematic so hits cannot push it;
        // ResetImmune clears both.
        ImmuneShield.SetActive(true);
        isImune = true;
        transform.tag = "Player";
        Invoke("ResetImmune",3f);
        rigid.isKinematic = true;
    }

    private void ResetImmune()
    {
        isImune = false;
        rigid.isKinematic = false;
        ImmuneShield.SetActive(false);
    }

    private void DeadTrigger()
    {   
        // An active roll is undone first so its +3 speed is removed and the tag reset before it
        // becomes Untagged; stopRoll itself does nothing when no roll is on.
        stopRoll();
        transform.tag = "Untagged";
        myAnim.enabled = false;
        PointsSystem.S.timer = false;
        PointsSystem.S.SavePLayerTotalPoints();
        propellor.enabled = false;
        canPress = false;
        IsDead = true;
        LevelSystem.S.Tutorial = 0;
        LevelSystem.S.NextLevelCollider.SetActive(false);
        CameraFollow.movementSpeed = 0;
        foreach (var part in tuntParts)
        {   
            if (part.gameObject == this.gameObject)
            {
             continue;   
            }
            
            // Each part is copied under BrokenParts with its own rigidbody and a random impulse of
            // up to 5 on each axis, and the original part is hidden.
            GameObject piece = Instantiate(part.gameObject, BrokenParts.transform);
            Rigidbody rb= piece.AddComponent<Rigidbody>();
            piece.GetComponent<Collider>().enabled = true;
            rb.AddForce(new Vector3(UnityEngine.Random.Range(-5f,5f),UnityEngine.Random.Range(-5f,5f),UnityEngine.Random.Range(-5f,5f)),ForceMode.Impulse);
            part.gameObject.SetActive(false);
        }
        // Two seconds later, LostCanvasShow destroys the flying pieces.
        Invoke("LostCanvasShow",2f);
    }

    private void LostCanvasShow()
    {
        foreach (Transform child in BrokenParts.transform) {
            Destroy(child.gameObject);
        }
    }

    public void RollPlayer()
    {
        if (IsDead == false && isRolling == false)
        {
            isRolling = true;
            // Distance points build at 20 while rolling; stopRoll sets the rate back to 10.
            PointsSystem.S.DistancePointsSpeed = 20f;
            AudioManager.PlaySound("roll");
            SpeedEffect.SetActive(true);
            transform.tag = "RollPlayer";
            myAnim.SetBool("loopRoll", true);
            CameraFollow.movementSpeed += 3f;
            // Speed changes are relative; a roll already active adds nothing, so one stopRoll
            // undoes it.
            movementSpeed += 3f;
        }
    }
    
    public void stopRoll()
    {
        // Only an active roll is undone, so a release after death and respawn leaves the speed.
        if (isRolling == false)
        {
            return;
        }
        isRolling = false;
        PointsSystem.S.DistancePointsSpeed = 10f;
        myAnim.SetBool("loopRoll", false);
        transform.tag = "Player";
        movementSpeed -= 3f;
        CameraFollow.movementSpeed -= 3f;
        SpeedEffect.SetActive(false);
    } 

    public void ShieldOn()
    {
        isShielded = true;
        // A trigger collider gets no OnCollisionEnter calls, so hazards pass through while the
        // shield is on; MagicShield turns it off.
        myCollider.isTrigger = true;
        ShieldSkill.SetActive(true);
    }

    public void ShieldOff()
    {
        isShielded = false;
        myCollider.isTrigger = false;
        ShieldSkill.SetActive(false);
    }

    /// <summary>
    /// Each call slows by 2 and schedules its own +2 after timeForSlow seconds, so calls stack. For
    /// example, speed 6 slowed twice reaches 2 and returns to 6 once both waits end.
    /// </summary>
    public void TimeSlow()
    {
        TimeSlowEffect.SetActive(true);
        movementSpeed -= 2f;
        CameraFollow.movementSpeed -= 2f;
        StartCoroutine(stopTimeSlow());
    }

    IEnumerator stopTimeSlow()
    {
        yield return new WaitForSeconds(timeForSlow);
        TimeSlowEffect.SetActive(false);
        movementSpeed += 2f;
        CameraFollow.movementSpeed += 2f;
    }
}

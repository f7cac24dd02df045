using UnityEngine;

/// <summary>
/// Orbits the camera about the player's rotation point at the player's speed, so it keeps pace.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Degrees per second, changed by the player's roll, slow, death and respawn.
    /// </summary>
    public static float movementSpeed;
    public GameObject rotationPoint;
    public PlayerBehaviour player;

    void Start()
    {
        // Statics outlive a scene reload, so each new scene starts again at the player's speed.
        movementSpeed = player.movementSpeed;
    }

    void Update()
    {
        transform.RotateAround(rotationPoint.transform.position, Vector3.up, movementSpeed * Time.deltaTime);
    }
}

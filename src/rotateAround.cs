/*
 * Orbits this object around Target's position about the downward axis, turning by speed degrees
 * every frame.
 */
using UnityEngine;

public class rotateAround : MonoBehaviour
{
    public float speed;
    public GameObject Target;
    public Vector3 dir;
    void Start()
    {
        dir = new Vector3(speed, 0, 0);
    }

    void Update()
    {
        transform.RotateAround(Target.transform.position, Vector3.down,speed);
    }
}

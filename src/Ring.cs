/*
 * Handles a ring's visuals: it swaps the renderer between two materials, turns a particle object
 * on and off, and keeps a broken version hidden and frozen. Unity runs Awake before Start, so the
 * pieces are frozen and their local poses recorded before the ring first appears.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ring : MonoBehaviour
{
    public Material[] materials;
    public MeshRenderer LivingMesh;
    public GameObject DeathMesh;
    public GameObject Particles;
    private Renderer rend;
    private Rigidbody[] RingPieces;
    private Transform[] RingParts;
    public float ExplosinRadius = 100;
    public float ExplosionLifetime = 2f;
    public ClampedFloat ExplosionForceRange = new ClampedFloat(50, 100);
    private Dictionary <Transform,Transformation> RingPartsDatabase = new Dictionary<Transform, Transformation>();

    void Start()
    {
        rend = GetComponent<Renderer>();
        rend.enabled = true;
        // The materials array needs at least two entries: index 0 is the normal look and index 1
        // the changed one.
        rend.sharedMaterial = materials[0];
    }

    private void Awake()
     {
        RingPieces = DeathMesh.transform.GetComponentsInChildren<Rigidbody>();
        // The pieces stay kinematic, so physics cannot move them while hidden.
        SetRingPartsKinematic(true);
        // The array includes DeathMesh's own transform, so its pose is recorded too.
        RingParts = DeathMesh.transform.GetComponentsInChildren<Transform>();
        foreach(Transform part in RingParts)
         {
            RingPartsDatabase.Add(part, part.GetLocalTransformation());
        } 
        DeathMesh.SetActive(false);
    }

    private void SetRingPartsKinematic(bool isKinematic)
     {
        foreach(Rigidbody rigid in RingPieces)
        rigid.isKinematic = isKinematic;
    }
    

    public void OnExplosion()
    {
        Particles.SetActive(false);
    }
    public void OnChangetColor()
    {
        rend.sharedMaterial = materials[1];
    }
     public void OnResetColor()
    {
        rend.sharedMaterial = materials[0];
    }

    private void Deactivate()
    {
        this.gameObject.SetActive(false);
    }

    
    public void OnReset()
    {
        Particles.SetActive(true);
    }



}

/*
 * Places a single ring of random obstacles and trees around this object in one frame, with no
 * levels or timing. Start sizes the point and rotation arrays from size, MapOutPositions records a
 * point and facing per slot as this object turns one degree at a time, and InstansiateLevel then
 * spawns into those slots. A random height from a fixed table picks between an obstacle, parented
 * by tag, and a tree given a random yaw.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelDesignScr2 : MonoBehaviour
{

    public static LevelDesignScr2 S;

    public int modulur;

    public GameObject[] ObsticleArray;
    public GameObject[] TreePrefab;
    public GameObject testprefab;

    public Transform refPoint;
    public Vector3[] positions;
    public Quaternion[] rotations;

    public List<int> positionsForRings;

    public List<int> numberOfPts;
    public GameObject ringsParent;
    public GameObject BirdsParent;
    public GameObject TreesParent;
    /// <summary>
    /// The spawn loop always runs to slot 359, so this must be at least 360 or positions is indexed
    /// past its end.
    /// </summary>
    public int size = 360;    



    private void Awake()
    {
        S = this;


    }

    //Creates the need values for the positions and rotation for the specific gameobjects
    void Start()
    {
        numberOfPts = new List<int>(new int[size]);
        positions = new Vector3[numberOfPts.Count];
        rotations = new Quaternion[numberOfPts.Count];
        MapOutPositions();
    }

    void MapOutPositions()
    {
        for (int i = 0; i < numberOfPts.Count; i++)
        {
            positions[i] = refPoint.position;
            // Turns this object one degree per slot before the next point is read from refPoint.
            transform.eulerAngles += Vector3.up;
            var relativePos = (transform.position - positions[i]);
            rotations[i] = Quaternion.LookRotation(relativePos);

        }
        InstansiateLevel();
    }

    void InstansiateLevel()
    {
        positionsForRings = new List<int>() { -25, -21, -17, -8, 0, 2, 4, 5, 6, 8, 9, 10 };
        // Slots 0 to 19 are skipped and slots that are not multiples of modulur stay empty;
        // modulur must be nonzero.
        for (int i = 20; i < 360; i++)
        {
            if (i % modulur == 0)
            {

                int randomRing = Random.Range(0, positionsForRings.Count);
                // Random.Range(1, 360) on ints gives a yaw from 1 to 359 degrees, used only for
                // trees.
                int randomTreePos = Random.Range(1, 360);
                Vector3 randomHeight = new Vector3(0, positionsForRings[randomRing], 0);

                //To control the flow and var between the ring or bird is 3rd place in list so when > 2 its a ring


                
                if (randomRing > 2)
                {
                    GameObject spawn = Instantiate(ObsticleArray[Random.Range(0, ObsticleArray.Length)], positions[i] + randomHeight, rotations[i]);
                    if (spawn.tag == "ring")
                    {
                        spawn.transform.SetParent(ringsParent.transform);
                    }
                    else
                    {
                        spawn.transform.SetParent(BirdsParent.transform);
                    }
                }
                else
                {

                    // Trees ignore the slot's stored rotation and face a random direction instead.
                    GameObject spawn = Instantiate(TreePrefab[Random.Range(0, TreePrefab.Length)], positions[i] + randomHeight, Quaternion.Euler(new Vector3(0, randomTreePos, 0)));
                    spawn.transform.SetParent(TreesParent.transform);
                }


            }
        }

    }
}

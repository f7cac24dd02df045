/*
 * Fills a ring of spawn points around this object and then spreads randomly chosen level pieces,
 * obstacles and trees over them across several frames. Start builds the point and rotation arrays,
 * loads the ten per-level lists into LevelsContainer in order, and lets MapOutPositions record a
 * point and facing per slot before it starts the spawning coroutine. The coroutine then walks the
 * slots, picks a random height from a fixed table, and uses that height to decide between a tree
 * and an item from the current level list. Every 360 slots it moves on to the next level list and
 * the next set of parent objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelDesignScr : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can only use it after this object has awoken.
    /// </summary>
    public static LevelDesignScr S;
    public EnviromentLightReaction elr;
    /// <summary>
    /// Spawn spacing: a slot only spawns something when its index is a multiple of this value, so
    /// it must not be zero (i % 0 throws).
    /// </summary>
    public int modulur;

    /// <summary>
    /// Index into LevelsContainer for the list currently drawn from; the coroutine raises it by one
    /// at every multiple of 360.
    /// </summary>
    public int LevelElementIndex;
    public GameObject[] TreePrefab;
    public GameObject LevelsParent;

    //lvl1sublist
    public List<GameObject> lvl1 = new List<GameObject>();
    //lvl2sublist
    public List<GameObject> lvl2 = new List<GameObject>();
    //lvl3sublist
    public List<GameObject> lvl3 = new List<GameObject>();
    //lvl4sublist
    public List<GameObject> lvl4 = new List<GameObject>();
    //lvl5sublist
    public List<GameObject> lvl5 = new List<GameObject>();
    //lvl6sublist
    public List<GameObject> lvl6 = new List<GameObject>();
    //lvl7sublist
    public List<GameObject> lvl7 = new List<GameObject>();
    //lvl8sublist
    public List<GameObject> lvl8 = new List<GameObject>();
    //lvl9sublist
    public List<GameObject> lvl9 = new List<GameObject>();
    //lvl10sublist
    public List<GameObject> lvl10 = new List<GameObject>();


    /// <summary>
    /// Filled by AddSubLists, so entry k is the list lvl(k+1).
    /// </summary>
    public List<List<GameObject>> LevelsContainer = new List<List<GameObject>>();
    public Transform refPoint;
    public Vector3[] positions;
    public Quaternion[] rotations;

    public List<int> positionsForRings;
    private List<int> numberOfPts;
    public GameObject[] ringsParent;
    public GameObject[] BirdsParent;
    public GameObject[] TreesParent;
    /// <summary>
    /// Number of slots; sets the length of positions and rotations and the end of the spawn loop.
    /// </summary>
    public int size;

    private void Awake()
    {
        S = this;
    }

    //Creates the need values for the positions and rotation for the specific gameobjects
    void Start()
    {
        // Only the count of this list is used, as the loop bound in MapOutPositions.
        numberOfPts = new List<int>(new int[size]);
        positions = new Vector3[numberOfPts.Count];
        rotations = new Quaternion[numberOfPts.Count];
        // Must come before the coroutine starts, since spawning indexes LevelsContainer.
        AddSubLists();
        MapOutPositions();
    }

    void MapOutPositions()
    {
        for (int i = 0; i < numberOfPts.Count; i++)
        {
            positions[i] = refPoint.position;
            // Each pass turns this object one more degree about the vertical axis before the next
            // point is read from refPoint, so slot i sees the object turned i+1 degrees past its
            // starting yaw.
            transform.eulerAngles += Vector3.up;
            var relativePos = (transform.position - positions[i]);
            // Facing for the slot points from the recorded point toward this object's own
            // position.
            rotations[i] = Quaternion.LookRotation(relativePos);

        }

        StartCoroutine(InstansiateLevel());
    }
    /// <summary>
    /// Also instansiate the sprites at the same positions netween list
    /// </summary>
    IEnumerator InstansiateLevel()
    {
        int spawn_level = 1;
        // Waits one frame before any spawning begins.
        yield return null;
        float startTime = Time.realtimeSinceStartup;
        
        // Indices 0 to 2 (heights -17, -15, -13) produce trees below; indices 3 to 11 produce
        // items from the level list.
        positionsForRings = new List<int>() { -17, -15, -13, -8, 0, 2, 4, 5, 6, 8, 9, 10 };

        // Starts at slot 20, so the first 20 slots stay empty.
        for (int i = 20; i < size; i++)
        {

            if (i % modulur == 0)
            {

                int randomRing = Random.Range(0, positionsForRings.Count);
                int randomTreePos = Random.Range(1, 360);
                Vector3 randomHeight = new Vector3(0, positionsForRings[randomRing], 0);

                // Random.Range with ints excludes the top, so randomRing runs from 0 to 11 and a
                // tree is chosen in 3 of 12 cases.
                if (randomRing > 2)
                {
                    GameObject spawn = Instantiate(LevelsContainer[LevelElementIndex][Random.Range(0, LevelsContainer[LevelElementIndex].Count)], positions[i] + randomHeight, rotations[i]);
                    if (spawn.tag == "ring")
                    {
                        // spawn_level starts at 1, so the parent arrays are read from index 1
                        // upward and need one more entry than the number of level sections
                        // crossed.
                        spawn.transform.SetParent(ringsParent[spawn_level].transform);
                    }
                    else
                    {
                        spawn.transform.SetParent(BirdsParent[spawn_level].transform);
                    }
                }
                else
                {
                    GameObject spawn = Instantiate(TreePrefab[Random.Range(0, TreePrefab.Length)], positions[i] + randomHeight, rotations[i]);
                    spawn.transform.SetParent(TreesParent[spawn_level].transform);

                    // Trees are handed to the light controller so their sprites follow its
                    // lighting.
                    EnviromentLightReaction.S.RegisterTree(spawn.GetComponentInChildren<SpriteRenderer>());
                }

                                

            }
            // At i = 360 the slot is still filled from the old list, then the index moves on and i
            // jumps to 380; the loop's own increment makes the next slot 381.
            if (i % 360 == 0)
            {
                LevelElementIndex++;
                i += 20;
                spawn_level++;
            }

            // Yields a frame once more than 0.02 real seconds have passed since the last yield,
            // spreading the work over frames; realtimeSinceStartup keeps counting when the game is
            // paused.
            if (Time.realtimeSinceStartup - startTime > 0.02)
            {               
                Debug.LogFormat("Spawn {0} {1} took {2}", i, spawn_level, Time.realtimeSinceStartup - startTime);
                yield return null;
                startTime = Time.realtimeSinceStartup;
            }
               
        }
        Debug.Log("Spawn DONE");
    }

    /// <summary>
    /// Calling this more than once appends the same lists again, shifting no indices but growing
    /// the container.
    /// </summary>
    public void AddSubLists()
    {
        LevelsContainer.Add(lvl1);
        LevelsContainer.Add(lvl2);
        LevelsContainer.Add(lvl3);
        LevelsContainer.Add(lvl4);
        LevelsContainer.Add(lvl5);
        LevelsContainer.Add(lvl6);
        LevelsContainer.Add(lvl7);
        LevelsContainer.Add(lvl8);
        LevelsContainer.Add(lvl9);
        LevelsContainer.Add(lvl10);
    }


}

/*
 * Runs the level flow for the game scene: it stores the level number in PlayerPrefs, maps it to a
 * visual stage with lighting, sky exposure, rain and wind, and shows the matching level object.
 * Awake loads the level and schedules a first CheckLevel while still in pre-flight, which sets
 * lighting but shows no level; StartMakeLevel ends pre-flight and checks again so the level
 * appears. NextLevel and the reset paths move forward or reload the scene, and losses can trigger
 * interstitial or rewarded ads whose results are reported through ServerConnection. lastLevel and
 * inPreFlight are shared between these calls so that each level is started only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSystem : MonoBehaviour
{
    public static LevelSystem S;
    public GameObject PauseButton;
    public GameObject MainMenu;
    public GameObject rollButton;
    public GameObject rollGlowButton;
    public GameObject rotationPoint;

    public GameObject LevelsParent;
    public int Tutorial;
    public GameObject TutorialGuide;

    public LevelDesignScr MakeLevelScr;

    public GameObject NextLevelCollider;

    public PlayerBehaviour Player;
    public GameObject LostPanel;
    public GameObject GlowParts;
    public int Level;
    public int FinishRoll;
    public Text levelNum;

    public GameObject[] LevelManagerIndex;

    public Skybox skyBox;
    public Material[] environmentMaterials;


    public float exposure;
    public float[] ExposureValue;
    public GameObject RainEffect;
    public Rigidbody rigid;
    public float currentExposure;

    public Text LevelShow;

    public ServerConnection ServerConnection;

    /// <summary>
    /// Last level actually started; -1 means none yet, so the first real CheckLevel always goes
    /// through.
    /// </summary>
    int lastLevel = -1;

    /// <summary>
    /// True until StartMakeLevel; while set, ActivateLevel does nothing and CheckLevel does not
    /// record lastLevel.
    /// </summary>
    bool inPreFlight = true;

    void Awake()
    {
        S = this;

        // Stored level with a default of 1; anything at or below 1 becomes 1.
        Level = PlayerPrefs.GetInt("level", 1);
        if (Level <= 1)
        {
            Level = 1;
        }

        // Tutorial and FinishRoll are reset to 0 and saved on each load, so reading them back
        // always gives 0 here.
        Tutorial = 0;
        PlayerPrefs.SetInt("tutorial", Tutorial);
        Tutorial = PlayerPrefs.GetInt("tutorial");

        FinishRoll = 0;
        PlayerPrefs.SetInt("finishRoll", FinishRoll);
        FinishRoll = PlayerPrefs.GetInt("finishRoll");

        rollGlowButton = GameObject.Find("RollGlow");
        rollGlowButton.SetActive(false);


        LevelShow.text = "Level: " + Level;

        // Delayed call during pre-flight: applies lighting and exposure but shows no level object.
        Invoke("CheckLevel", 0.1f);
    }

    private void Start()
    {

        exposure = 2;
        RenderSettings.skybox.SetFloat("_Exposure", exposure);
    }

    //starts the next level in queue
    public void NextLevel()
    {
        Level += 1;
        PlayerPrefs.SetInt("level", Level);
        // Reads back the value just saved, so Level is unchanged by this step.
        Level = PlayerPrefs.GetInt("level");
        LevelShow.text = "Level: " + Level;
        CheckLevel();
    }

    public void ResetGame()
    {
        GameInfo.TimesLost += 1;
        Debug.LogFormat("ADS: Test on loss TL={0}, MAX={1}, AV={2}", GameInfo.TimesLost, GameInfo.Settings.showAdAfterFails, AdsManager.IsAvailable(AdType.INTERSTITIAL));
        // An ad is shown only once the loss count reaches the configured threshold and an
        // interstitial is ready; otherwise the scene reloads at once.
        if (GameInfo.TimesLost >= GameInfo.Settings.showAdAfterFails && AdsManager.IsAvailable(AdType.INTERSTITIAL))
        {
            AdsManager.Show(AdType.INTERSTITIAL, (result, net) =>
            {
                // Any result other than NOT_AVAILABLE counts as shown, clearing the loss count and
                // reporting the event; the scene reloads in every case.
                if (result != AdResult.NOT_AVAILABLE)
                {
                    GameInfo.TimesLost = 0;
                    ServerConnection.SubmitEvent(new Messages.TrackAd
                    {
                        network = net,
                        place = "VIDEO"
                    });
                }
                Invoke("RealResetGame", 0.1f);
			});
        }
        else
        {
            RealResetGame();
        }
    }

    void RealResetGame()
    {
        // Saves the current level so the reloaded scene starts at it.
        PlayerPrefs.SetInt("level", Level);
        SceneManager.LoadScene("game");
    }
    public void ResetScene()
    {
        SceneManager.LoadScene("game");
    }
    public void KeepPlaying()
    {
        AdsManager.Show(AdType.REWARDED, (result, net) =>
        {
            // Only a finished rewarded ad respawns the player; a skip reloads the scene, and any
            // other result leaves the lost panel as it is.
            if (result == AdResult.FINISHED)
            {
                ServerConnection.SubmitEvent(new Messages.TrackAd
                {
                    network = net,
                    place = "REWARDEDVIDEO"
                });
                Player.Invoke("Respawn", 0.1f);
                LostPanel.SetActive(false);
            }
            else if (result == AdResult.SKIPPED)
            {
                Invoke("RealResetGame", 0.1f);
            }
        });
    }

    void Update()
    {
        //Application quit code
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    private void ActivateLevel(GameObject go) {
        if(inPreFlight) {
            return;
        }

        // Position and rotation are reset first so the turn below does not add up over repeated
        // calls; the parent is then turned about rotationPoint by the camera's yaw minus 95
        // degrees.
        LevelsParent.transform.position = new Vector3(1336.976f, -163.8182f, 1086.776f);
        LevelsParent.transform.rotation = Quaternion.identity;
        LevelsParent.transform.RotateAround(rotationPoint.transform.position, Vector3.up, (Camera.main.transform.rotation.eulerAngles.y) - 95);
        go.SetActive(true);
    }

    public void CheckLevel()
    {
        // Repeated calls for a level already started are ignored.
        if(lastLevel == Level) {
            return;
        }

        if(!inPreFlight) {
            Debug.Log("Starting level: " + Level);
            lastLevel = Level;
        }

        // Levels 1 to 7 map to their own stage; above 7 the stages 5, 6, 7 repeat, e.g. Level 8
        // gives 5 + 0 = 5, 10 gives 7 and 11 gives 5 again.
        int stage = Level;

        if (Level > 7)
        {
            stage = 5 + ((Level - 8) % 3);
        }

        // Every level object is hidden and rain and wind reset to their default before the stage
        // turns its own on.
        foreach (GameObject go in LevelManagerIndex)
        {
            go.SetActive(false);
        }
        RainEffect.SetActive(false);
        //Wind decrease
        PlayerController.smooth = 15;

        switch (stage)
        {
            // Stage 1 sets the target exposure but starts no fade, so the sky keeps its current
            // value.
            case 1:
                currentExposure = ExposureValue[1];
                EnviromentLightReaction.S.SetAfternoon();
                ActivateLevel(LevelManagerIndex[0]);
                break;
            case 2:
                currentExposure = ExposureValue[2];
                StartCoroutine("ExposureSkyBox");
                EnviromentLightReaction.S.SetEvening();
                ActivateLevel(LevelManagerIndex[1]);
                break;
            case 3:
                currentExposure = ExposureValue[3];
                StartCoroutine("ExposureSkyBox");
                EnviromentLightReaction.S.SetNight();
                // Each stage shows one entry of LevelManagerIndex; entries 2, 6 and 7 are never
                // shown by this switch.
                ActivateLevel(LevelManagerIndex[3]);
                break;
            case 4:
                currentExposure = ExposureValue[0];
                StartCoroutine("ExposureSkyBox");
                EnviromentLightReaction.S.SetMorning();
                ActivateLevel(LevelManagerIndex[4]);
                break;
            case 5:
                currentExposure = ExposureValue[1];
                StartCoroutine("ExposureSkyBox");
                EnviromentLightReaction.S.SetAfternoon();
                ActivateLevel(LevelManagerIndex[5]);
                RainEffect.SetActive(true);

                //Wind increase
                PlayerController.smooth = 5 + 1.5f;
                break;
            case 6:
                currentExposure = ExposureValue[2];
                StartCoroutine("ExposureSkyBox");
                EnviromentLightReaction.S.SetEvening();
                ActivateLevel(LevelManagerIndex[8]);
                break;
            case 7:
                currentExposure = ExposureValue[3];
                ActivateLevel(LevelManagerIndex[9]);
                StartCoroutine("ExposureSkyBox");
                EnviromentLightReaction.S.SetNight();
                break;
        }
    }

    /// <summary>
    /// Moves the skybox exposure toward currentExposure by 80% of the remaining gap each frame,
    /// e.g. from 2 to 1: 1.2, 1.04, 1.008, and stops once Mathf.Approximately treats them as equal.
    /// </summary>
    IEnumerator ExposureSkyBox()
    {
        exposure = RenderSettings.skybox.GetFloat("_Exposure");

        while (!Mathf.Approximately(exposure, currentExposure))
        {
            // Lerp from the target toward the current value at 0.2 leaves 20% of the gap.
            exposure = Mathf.Lerp(currentExposure, exposure, 0.2f);
            RenderSettings.skybox.SetFloat("_Exposure", exposure);
            yield return null;
        }

        yield return null;
    }

    public void StartMakeLevel()
    {
        // Must be cleared before the delayed CheckLevel so that it records lastLevel and shows the
        // level object.
        inPreFlight = false;
        Invoke("CheckLevel", 1);
        Tutorial += 1;
        PlayerPrefs.SetInt("tutorial", Tutorial);
        TutorialGuide.SetActive(false);
        NextLevelCollider.SetActive(true);
        MainMenu.SetActive(false);
        rollButton.SetActive(true);
        rollGlowButton.SetActive(true);
        PauseButton.SetActive(true);

        PointsSystem.S.startMakeLevelReference();
    }

    public void GlowRollOff()
    {
        // Saved as 1, but Awake sets it back to 0 on the next scene load.
        FinishRoll = 1;
        PlayerPrefs.SetInt("finishRoll", FinishRoll);
    }
}

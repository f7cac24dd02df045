/*
 * Runs the start-up loading screen. A coroutine loads bundled settings and overlays saved server
 * settings if their version reaches minSettingsVer. It then initializes ads and preloads scene
 * index 1 while a server startup request runs. Scene activation waits for the server callback or
 * five seconds, and barImage shows progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScript : MonoBehaviour
{
    [SerializeField]
    private Image barImage;

    [SerializeField]
    private ServerConnection serverConnection;

    [SerializeField]
    private long minSettingsVer;

    [SerializeField]
    private TextAsset defaultSettings;

    private bool configLoaded;

    void Start()
    {
        StartCoroutine(LoadGame());
    }

    IEnumerator LoadGame()
    {
        float loadStart = Time.realtimeSinceStartup;
        Debug.Log("=== Loading Start");

        LoadGameConfig();
        barImage.fillAmount = 0.1f; 
        yield return null;

        Debug.Log("=== Loading ads");
        AdsManager.Initialize();
        barImage.fillAmount = 0.2f;
        yield return null;

        Debug.Log("=== Loading game");
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(1);
        // Holding activation lets the scene load in the background without switching until the
        // config wait below ends.
        asyncLoad.allowSceneActivation = false;

        // The five seconds count from loadStart, so config and ad setup time is included; a slow
        // server only delays activation.
        yield return new WaitUntil(() => configLoaded || Time.realtimeSinceStartup > loadStart + 5);
 
        while (!configLoaded && Time.realtimeSinceStartup < loadStart + 5)
        {
            barImage.fillAmount = 0.2f + (asyncLoad.progress / 0.9f) * 0.8f;
            yield return null;
        }

        Debug.LogFormat("=== Allowing activation after {0}", Time.realtimeSinceStartup - loadStart);
        asyncLoad.allowSceneActivation = true;
        while (!asyncLoad.isDone)
        {
            // Unity reports progress up to 0.9 while activation is held, so dividing by 0.9 maps
            // it to 0..1; progress 0.45 gives 0.2 + 0.5 * 0.8 = 0.6.
            barImage.fillAmount = 0.2f + (asyncLoad.progress / 0.9f) * 0.8f;
            yield return null;
        }

        Debug.Log("=== Loading Done");
    }

    void LoadGameConfig()
    { 
        // Defaults go in first so GameInfo.Settings is set even when no saved settings pass the
        // version check.
        GameInfo.Settings = JsonUtility.FromJson<GameSettings>(defaultSettings.text);
        if (PlayerPrefs.HasKey("serverSettings"))
        {
            // The version key is read whenever serverSettings exists, since the callback below
            // writes both together.
            long savedVer = long.Parse(PlayerPrefs.GetString("serverSettingsVersion"));
            if (savedVer >= minSettingsVer)
            {
                GameInfo.Settings = JsonUtility.FromJson<GameSettings>(PlayerPrefs.GetString("serverSettings"));
                GameInfo.SettingsVersion = savedVer;
                Debug.LogFormat("Loaded settings {0}", GameInfo.SettingsVersion);
            }
            else
            {
                Debug.LogWarningFormat("Ignoring old loaded settings: {0} - below min {1}", savedVer, minSettingsVer);
            }
        }

        // Whenever the server answers, success or failure, the callback sets configLoaded, which
        // releases the wait in LoadGame.
        serverConnection.SendStartup(GameInfo.SettingsVersion, result =>
        { 
            if (result.Success)
            {
                // Received settings replace current ones only when their version differs and is at
                // least minSettingsVer, and are then saved for the next launch.
                if (result.Result.settingsVersion != GameInfo.SettingsVersion)
                {
                    if (result.Result.settingsVersion >= minSettingsVer)
                    {
                        GameInfo.Settings = result.Result.settings;
                        GameInfo.SettingsVersion = result.Result.settingsVersion;

                        PlayerPrefs.SetString("serverSettings", JsonUtility.ToJson(GameInfo.Settings));
                        PlayerPrefs.SetString("serverSettingsVersion", GameInfo.SettingsVersion.ToString());
                        PlayerPrefs.Save();
                        Debug.LogFormat("Updated settings to {0}", GameInfo.SettingsVersion);
                    }
                    else
                    {
                        Debug.LogWarningFormat("Ignoring old received settings: {0} - below min {1}",
                            result.Result.settingsVersion, minSettingsVer);
                    }
                }
                else
                {
                    Debug.LogFormat("Aleady have latest settings - {0}", result.Result.settingsVersion);
                }
            }
            else
            {
                Debug.Log("Can't connect to server: " + result.Error);
            } 

            configLoaded = true;
        });
    }
}

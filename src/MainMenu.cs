/*
 * Reloads the scene named "game" when ResetScene is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public void ResetScene()
    {
        SceneManager.LoadScene("game");
    }
}

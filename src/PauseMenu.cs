/*
 * Pauses and resumes play by setting the global time scale and stopping or restarting the player's
 * shared engine sound. Home unfreezes time and resets the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {
    public GameObject PausePanel;

    // Start is called before the first frame update
    void Start() {
    }

    public void Paused() {
        // A time scale of 0 makes deltaTime zero, so every frame-scaled movement stops.
        Time.timeScale = 0;
        PlayerBehaviour.audiosrc.Stop();
        PausePanel.SetActive(true);
    }

    public void Resume() {
        Time.timeScale = 1;
        PlayerBehaviour.audiosrc.Play();
        PausePanel.SetActive(false);
    }

    public void Home() {
        // Time is restored before the reset so the game does not restart frozen.
        Time.timeScale = 1;
        LevelSystem.S.ResetGame();
    }
}

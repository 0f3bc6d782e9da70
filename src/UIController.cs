/*
 * Button handlers: one loads the main menu scene asynchronously, and the others toggle game time
 * between paused and normal and global audio between silent and full volume. Resuming always sets
 * 1, not the earlier value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{
    public void LoadMainMenu()
    {
        SceneManager.LoadSceneAsync(Constants.MainMenuSceneName);
    }

    public void PauseGame()
    {
        if(UnityEngine.Time.timeScale > 0)
        {
            UnityEngine.Time.timeScale = 0;
        } else
        {
            UnityEngine.Time.timeScale = 1;
        }
    }

    public void Mute()
    {
        if(AudioListener.volume > 0)
        {
            AudioListener.volume = 0;
        } else
        {
            AudioListener.volume = 1;
        }
    }


}

/*
 * Plays this object's AudioSource on every button click by adding a listener to each Button that
 * Resources.FindObjectsOfTypeAll returns when Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClickSoundController : MonoBehaviour
{

    protected AudioSource clickSoundAudioSource;

    public void PlayClickSound() {
        if (this.clickSoundAudioSource != null) {
            this.clickSoundAudioSource.Play();
        }
    }

    void Awake() {
        this.HookAllButtons();
    }

    /// <summary>
    /// Without an AudioSource on this object no listeners are added; each call adds another
    /// listener to every button found, inactive ones included.
    /// </summary>
    public void HookAllButtons() {
        this.clickSoundAudioSource = GetComponent<AudioSource>();
        if (this.clickSoundAudioSource != null) {
            Button[] buttons = Resources.FindObjectsOfTypeAll<Button>();
            foreach(Button button in buttons) {
                button.onClick.AddListener(() => {
                    this.clickSoundAudioSource.Play();
                });
            }
        }
    }
}

/*
 * Toggles a help overlay from a button, swapping the button sprite and hiding an optional object
 * while help is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpButtonController : MonoBehaviour
{
    public Sprite HelpOffSprite;
    public Sprite HelpOnSprite;
    public GameObject HelpOverlay;
    public GameObject ToHide;

    /// <summary>
    /// Starts false, so the first toggle shows the overlay; the state is tracked here rather than
    /// read from HelpOverlay.
    /// </summary>
    private bool helpDisplayed;
    private Image buttonImage;

    void Start()
    {
        buttonImage = GetComponent<Image>();
    }

    public void ToggleHelp()
    {
        if (helpDisplayed)
        {
            HelpOverlay.SetActive(false);
            if(ToHide != null)
            {
                ToHide.SetActive(true);
            }
            buttonImage.sprite = HelpOffSprite;
            helpDisplayed = false;
        }
        else
        {
            HelpOverlay.SetActive(true);
            if (ToHide != null)
            {
                ToHide.SetActive(false);
            }
            buttonImage.sprite = HelpOnSprite;
            helpDisplayed = true;
        }
    }
}

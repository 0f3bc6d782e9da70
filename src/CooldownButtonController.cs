/*
 * Counts a cooldown down each frame after StartCooldown. While time remains it makes the button on
 * this object non-interactable and shows the remaining seconds as text and as a radial fill. Once
 * time runs out, both indicators are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class CooldownButtonController : MonoBehaviour {

    public float CooldownTime;

    public Text CooldownText;
    public Image RadialCooldownImage;
    private bool IsOnCooldown = false;
    private Button cooldownButton;

    //time remaining is in seconds
    private float remainingTime = 0;

	// Use this for initialization
	void Start () {
        cooldownButton = GetComponent<Button>();
	}

    public void StartCooldown(float time)
    {
        IsOnCooldown = true;
        remainingTime = time;
        CooldownTime = time;
    }

    // Update is called once per frame
    void Update () {
        remainingTime -= Time.deltaTime;
        if (remainingTime > 0)
        {
            cooldownButton.interactable = false;
            if (CooldownText != null)
            {
                if (remainingTime > 1)
                {
                    // Above one second the "##" format rounds to whole seconds, so 4.6 shows 5.
                    // Below that, "0.#" keeps one decimal, so 0.43 shows 0.4.
                    CooldownText.text = remainingTime.ToString("##");
                }
                else
                {
                    CooldownText.text = remainingTime.ToString("0.#");
                }
                CooldownText.enabled = true;
            }

            if (RadialCooldownImage != null)
            {
                // The fill falls from 1 toward 0 against the last StartCooldown duration, so 3
                // seconds left of 6 gives 0.5.
                RadialCooldownImage.fillAmount = remainingTime / CooldownTime;
                RadialCooldownImage.enabled = true;
            }
        }
        else
        {
            if (CooldownText != null)
            {
                CooldownText.enabled = false;
            }
            if (RadialCooldownImage != null)
            {
                RadialCooldownImage.enabled = false;
            }
            IsOnCooldown = false;
        }
    }
}

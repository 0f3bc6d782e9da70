/*
 * UpdateHealthBar sets the positive bar's x scale to the remaining fraction and ignores negative
 * values, so the bar stops at zero. FollowParent moves the bar to the parent's position plus fixed
 * offsets, with z set to 0.
 */
using UnityEngine;

public class HealthBarController : MonoBehaviour
{
    public float YOffset;
    public float XOffset;
    public GameObject PositiveHealthBar;
    public GameObject NegativeHealthBar;

    public void UpdateHealthBar(float remains)
    {
        var newScale = new Vector2(remains, PositiveHealthBar.transform.localScale.y);
        if (newScale.x >= 0)
        {
            PositiveHealthBar.transform.localScale = newScale;
        }
    }

    public void FollowParent(GameObject parent)
    {
        var newCoordinates = new Vector2(parent.transform.position.x + XOffset, parent.transform.position.y + YOffset);
        this.transform.position = newCoordinates;
    }
}

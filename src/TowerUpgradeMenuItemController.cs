/*
 * Maps an upgrade progress of 1 to 10 onto ProgressSprites, so progress 4 shows sprite index 3;
 * any other value leaves the image as it is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TowerUpgradeMenuItemController : MonoBehaviour
{

    public List<Sprite> ProgressSprites;
    public Image ProgressImage;

    public void SetProgress(int progress) {
        if ( progress > 0 && progress <= 10) {
            this.ProgressImage.sprite = this.ProgressSprites[progress-1];
        }
    }

}

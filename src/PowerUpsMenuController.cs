/*
 * Lets the player put up to three power-ups into saved slots from a menu, and keeps each
 * power-up's Select and Deselect buttons in step with the stored slots. Start reads the three
 * stored slots once and sets the buttons for each filled one. Every button click goes through
 * ButtonClick, which finds the clicked button and calls FillSlot or ClearSlot. Those methods load
 * the player data, change the slots and save it. ButtonClick changes a button's state only when
 * that stored change succeeded, so the UI follows the saved slots.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PowerUpsMenuController : MonoBehaviour
{
    /// <summary>
    /// Each Select button is made non-interactable while its power-up sits in a slot, so the same
    /// power-up cannot be picked twice through the menu.
    /// </summary>
    public Button SelectFrenzyPowerUpButton, SelectFreezePowerUpButton, SelectBombPowerUpButton, 
                SelectOneWavePowerUpButton, SelectTwoWavePowerUpButton, SelectThreeWavePowerUpButton;

    /// <summary>
    /// A Deselect button is active only while its power-up occupies a slot, and clicking it clears
    /// that slot.
    /// </summary>
    public Button DeselectFrenzyPowerUpButton, DeselectFreezePowerUpButton, DeselectBombPowerUpButton,
                DeselectOneWavePowerUpButton, DeselectTwoWavePowerUpButton, DeselectThreeWavePowerUpButton;

    public GameObject SelectedPowerUpsPanel;

    /// <summary>
    /// Kept as the number of filled slots seen by this menu: incremented on each successful fill
    /// and decremented on each successful clear.
    /// </summary>
    private int selectedCount;

    void Start()
    {
        // Reset before ReadSlot counts the stored slots, so the count starts from the saved data.
        selectedCount = 0;

        PlayerData playerData = StorageController.LoadPlayerData();

        ReadSlot(playerData.PowerUpsConfiguration.SlotOne);
        ReadSlot(playerData.PowerUpsConfiguration.SlotTwo);
        ReadSlot(playerData.PowerUpsConfiguration.SlotThree);
    }

    /// <summary>
    /// Sets the UI for one stored slot. The values none and any unlisted value leave the buttons
    /// alone and are not counted. For example, stored slots frenzy, none, bomb show two Deselect
    /// buttons and give a count of 2.
    /// </summary>
    private void ReadSlot(Constants.PowerUpType slot)
    {
        switch(slot)
        {
            case Constants.PowerUpType.none:
                break;
            case Constants.PowerUpType.frenzy:
                DeselectFrenzyPowerUpButton.gameObject.SetActive(true);
                SelectFrenzyPowerUpButton.interactable = false;
                selectedCount++;
                break;
            case Constants.PowerUpType.bomb:
                DeselectBombPowerUpButton.gameObject.SetActive(true);
                SelectBombPowerUpButton.interactable = false;
                selectedCount++;
                break;
            case Constants.PowerUpType.freeze:
                DeselectFreezePowerUpButton.gameObject.SetActive(true);
                SelectFreezePowerUpButton.interactable = false;
                selectedCount++;
                break;
            case Constants.PowerUpType.spawnWave:
                DeselectOneWavePowerUpButton.gameObject.SetActive(true);
                SelectOneWavePowerUpButton.interactable = false;
                selectedCount++;
                break;
            case Constants.PowerUpType.spawnTwoWaves:
                DeselectTwoWavePowerUpButton.gameObject.SetActive(true);
                SelectTwoWavePowerUpButton.interactable = false;
                selectedCount++;
                break;
            case Constants.PowerUpType.spawnThreeWaves:
                DeselectThreeWavePowerUpButton.gameObject.SetActive(true);
                SelectThreeWavePowerUpButton.interactable = false;
                selectedCount++;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// One handler shared by all twelve buttons. It identifies the clicked one by comparing each
    /// button's object with EventSystem.current.currentSelectedGameObject. The checks are separate
    /// ifs against the same selected object, so one click acts on one button as long as every field
    /// refers to a different object.
    /// </summary>
    public void ButtonClick()
    {
        if(SelectFrenzyPowerUpButton.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            // FillSlot returns false when all three slots are full; the Select button then stays
            // interactable and the count is unchanged.
            if(this.FillSlot(Constants.PowerUpType.frenzy))
            {
                SelectFrenzyPowerUpButton.interactable = false;
                DeselectFrenzyPowerUpButton.gameObject.SetActive(true);
                selectedCount++;
            }
        }
        if(SelectFreezePowerUpButton.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            if(this.FillSlot(Constants.PowerUpType.freeze))
            {
                SelectFreezePowerUpButton.interactable = false;
                DeselectFreezePowerUpButton.gameObject.SetActive(true);
                selectedCount++;
            }
        }
        if(SelectBombPowerUpButton.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            if(this.FillSlot(Constants.PowerUpType.bomb))
            {
                SelectBombPowerUpButton.interactable = false;
                DeselectBombPowerUpButton.gameObject.SetActive(true);
                selectedCount++;
            }
        }
        if(SelectOneWavePowerUpButton.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            if(this.FillSlot(Constants.PowerUpType.spawnWave))
            {
                SelectOneWavePowerUpButton.interactable = false;
                DeselectOneWavePowerUpButton.gameObject.SetActive(true);
                selectedCount++;
            }
        }
        if(SelectTwoWavePowerUpButton.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            if(this.FillSlot(Constants.PowerUpType.spawnTwoWaves))
            {
                SelectTwoWavePowerUpButton.interactable = false;
                DeselectTwoWavePowerUpButton.gameObject.SetActive(true);
                selectedCount++;
            }
        }
        if(SelectThreeWavePowerUpButton.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            if(this.FillSlot(Constants.PowerUpType.spawnThreeWaves))
            {
                SelectThreeWavePowerUpButton.interactable = false;
                DeselectThreeWavePowerUpButton.gameObject.SetActive(true);
                selectedCount++;
            }
        }
        if(DeselectFrenzyPowerUpButton.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            // ClearSlot returns false if the power-up is in no stored slot, and then the buttons
            // and count stay as they are.
            if(this.ClearSlot(Constants.PowerUpType.frenzy))
            {
                SelectFrenzyPowerUpButton.interactable = true;
                DeselectFrenzyPowerUpButton.gameObject.SetActive(false);
                selectedCount--;
            }
        }
        if(DeselectFreezePowerUpButton.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            if(this.ClearSlot(Constants.PowerUpType.freeze))
            {
                SelectFreezePowerUpButton.interactable = true;
                DeselectFreezePowerUpButton.gameObject.SetActive(false);
                selectedCount--;
            }
        }
        if(DeselectBombPowerUpButton.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            if(this.ClearSlot(Constants.PowerUpType.bomb))
            {
                SelectBombPowerUpButton.interactable = true;
                DeselectBombPowerUpButton.gameObject.SetActive(false);
                selectedCount--;
            }
        }
        if(DeselectOneWavePowerUpButton.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            if(this.ClearSlot(Constants.PowerUpType.spawnWave))
            {
                SelectOneWavePowerUpButton.interactable = true;
                DeselectOneWavePowerUpButton.gameObject.SetActive(false);
                selectedCount--;
            }
        }
        if(DeselectTwoWavePowerUpButton.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            if(this.ClearSlot(Constants.PowerUpType.spawnTwoWaves))
            {
                SelectTwoWavePowerUpButton.interactable = true;
                DeselectTwoWavePowerUpButton.gameObject.SetActive(false);
                selectedCount--;
            }
        }
        if(DeselectThreeWavePowerUpButton.gameObject == EventSystem.current.currentSelectedGameObject)
        {
            if(this.ClearSlot(Constants.PowerUpType.spawnThreeWaves))
            {
                SelectThreeWavePowerUpButton.interactable = true;
                DeselectThreeWavePowerUpButton.gameObject.SetActive(false);
                selectedCount--;
            }
        }
    }

    /// <summary>
    /// Loads the player data and sets every slot that holds powerUp to none, so a power-up stored
    /// in more than one slot is cleared from all of them. It returns true if any slot changed.
    /// </summary>
    private bool ClearSlot(Constants.PowerUpType powerUp)
    {
        bool freed = false;
        PlayerData playerData = StorageController.LoadPlayerData();
        if(playerData.PowerUpsConfiguration.SlotOne == powerUp)
        {
            playerData.PowerUpsConfiguration.SlotOne = Constants.PowerUpType.none;
            freed = true;
        }
        if(playerData.PowerUpsConfiguration.SlotTwo == powerUp)
        {
            playerData.PowerUpsConfiguration.SlotTwo = Constants.PowerUpType.none;
            freed = true;
        }
        if(playerData.PowerUpsConfiguration.SlotThree == powerUp)
        {
            playerData.PowerUpsConfiguration.SlotThree = Constants.PowerUpType.none;
            freed = true;
        }
        // The data is saved even when no slot matched and nothing changed.
        StorageController.Save(playerData, true, true);

        return freed;
    }

    /// <summary>
    /// Puts powerUp in the first empty slot, checked in the order one, two, three. For example,
    /// with slots frenzy, none, none it goes into SlotTwo. It does not check whether powerUp is
    /// already stored; in the menu, the disabled Select button is what prevents that.
    /// </summary>
    private bool FillSlot(Constants.PowerUpType powerUp)
    {
        PlayerData playerData = StorageController.LoadPlayerData();
        // Each branch saves and returns at once, so at most one slot is filled per call.
        if(playerData.PowerUpsConfiguration.SlotOne == Constants.PowerUpType.none)
        {
            playerData.PowerUpsConfiguration.SlotOne = powerUp;
            StorageController.Save(playerData, true, true);
            return true;
        }
        else if(playerData.PowerUpsConfiguration.SlotTwo == Constants.PowerUpType.none)
        {
            playerData.PowerUpsConfiguration.SlotTwo = powerUp;
            StorageController.Save(playerData, true, true);
            return true;
        }
        else if(playerData.PowerUpsConfiguration.SlotThree == Constants.PowerUpType.none)
        {
            playerData.PowerUpsConfiguration.SlotThree = powerUp;
            StorageController.Save(playerData, true, true);
            return true;
        }
        // All three slots are full, so nothing is saved and the caller leaves the UI unchanged.
        return false;
    }
}

/*
 * Builds a list of tower upgrade panels under one UI parent and keeps each panel's level, price
 * and buy button in step with the stored player data. Start creates a spacer before each tower
 * group and one panel per upgrade, and it names each panel so later refreshes can find it again.
 * Each Refresh method then fills its panel from the upgrade definitions and from a fresh load of
 * player data. A buy click purchases the priced level, re-reads storage for every panel through
 * RefreshAllItems, then asks the main menu to refresh its player data. Every refresh clears button
 * listeners, so the click sound is hooked again after each full pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradesMenuController : MonoBehaviour
{
    /// <summary>
    /// Object that must carry a MainMenuController. Start fetches that component once, and every
    /// purchase delegate uses it to refresh the menu's player data.
    /// </summary>
    public GameObject MenuController;
    /// <summary>
    /// Cloned once per upgrade. Its root must carry a TowerUpgradeMenuItemController, and its
    /// direct children must use the names held in the constants below.
    /// </summary>
    public GameObject UpgradePanelPrefab;
    /// <summary>
    /// Every spacer and panel is created as a child of this object. Refresh calls with false look
    /// here for their panel by its unique name.
    /// </summary>
    public GameObject UpgradesPanelParent;
    /// <summary>
    /// Clone source for InsertTowerHeading. Its root object needs a Text component, because the
    /// heading text is written straight onto it.
    /// </summary>
    public GameObject TowerHeadingPrefab;
    /// <summary>
    /// Optional. When it is null, HookSoundToAllButtons adds nothing and the buttons stay silent.
    /// </summary>
    public AudioSource ClickSoundAudioSource;
    /// <summary>
    /// Clone source for the gaps between tower groups. InsertSpacer resizes its RectTransform, so
    /// the prefab must have one.
    /// </summary>
    public GameObject SpacerPrefab;
    /// <summary>
    /// Cached in Start before any panel exists. The purchase delegates call it after the list has
    /// been refreshed.
    /// </summary>
    private MainMenuController ui;
    /// <summary>
    /// These strings are passed to Transform.Find without a path. Find then searches only direct
    /// children, so each named object must sit directly under the panel root.
    /// </summary>
    private const string upgradeNameText = "UpgradeNameText";
    private const string upgradeDescriptionText = "UpgradeDescriptionText";
    private const string upgradeCurrentLevelText = "CurrentLevelValueText";
    /// <summary>
    /// The button's own label is looked up under this button's transform, not under the panel root.
    /// </summary>
    private const string upgradeButton = "UpgradeButton";
    private const string buttonText = "UpgradeButtonText";
    /// <summary>
    /// Shown on the button once a level reaches the cap of 10, in place of a price.
    /// </summary>
    private string maxText = "MAX";
    /// <summary>
    /// Appended to the raw level number, so a stored level of 4 reads "4 / 10". The 10 matches the
    /// cap tested in every Refresh method.
    /// </summary>
    private string progressText = " / 10";
    /// <summary>
    /// Prefix for the price label. A price of 300 produces "UPGRADE $ 300" through string
    /// concatenation.
    /// </summary>
    private string priceText = "UPGRADE $ ";

    /// <summary>
    /// Unity calls this once. Each Refresh call here passes true, so it creates its panel rather
    /// than searching for one. Later refreshes depend on these named panels existing.
    /// </summary>
    public void Start()
    {
        // Must run before any button can be clicked, because each purchase delegate calls ui after
        // buying.
        ui = MenuController.GetComponent<MainMenuController>();

        // Each new child goes after the ones already created, so the order of these calls sets the
        // order of the list. The first gap is 22 high and the gaps between tower groups are 50.
        InsertSpacer(22);
        //Basic tower
        RefreshBasicTowerDamage(true);
        RefreshBasicTowerFireRate(true);
        RefreshBasicTowerFireRange(true);
        RefreshBasicTowerProjectileSpeed(true);

        InsertSpacer(50);
        //Slow tower
        RefreshSlowTowerEfficiency(true);
        RefreshSlowTowerRange(true);

        InsertSpacer(50);
        //Missile tower
        RefreshMissileTowerDamage(true);
        RefreshMissileTowerFireRate(true);
        RefreshMissileTowerFireRange(true);
        RefreshMissileTowerMissileSpeed(true);
        RefreshMissileTowerExplosionDamageMultiplier(true);

        InsertSpacer(50);
        //Sniper tower
        RefreshSniperTowerDamage(true);
        RefreshSniperTowerFireRate(true);
        RefreshSniperTowerMaxFireRange(true);
        RefreshSniperTowerProjectileSpeed(true);
        RefreshSniperTowerMinFireRange(true);

        InsertSpacer(50);
        //Laser tower
        RefreshLaserTowerDamage(true);
        RefreshLaserTowerFireRate(true);

        // Runs only after all panels exist. GetComponentsInChildren finds just the buttons present
        // at this moment.
        HookSoundToAllButtons();
    }

    /// <summary>
    /// Reached only from the purchase delegates. Each call passes false, so the panels made in
    /// Start are reused and rewritten. The order differs from Start, which has no effect because
    /// each panel is found by name.
    /// </summary>
    private void RefreshAllItems()
    {
        RefreshBasicTowerDamage(false);
        RefreshBasicTowerFireRange(false);
        RefreshBasicTowerFireRate(false);
        RefreshBasicTowerProjectileSpeed(false);
        RefreshSlowTowerEfficiency(false);
        RefreshSlowTowerRange(false);
        RefreshMissileTowerDamage(false);
        RefreshMissileTowerMissileSpeed(false);
        RefreshMissileTowerFireRange(false);
        RefreshMissileTowerFireRate(false);
        RefreshMissileTowerExplosionDamageMultiplier(false);
        RefreshSniperTowerDamage(false);
        RefreshSniperTowerMaxFireRange(false);
        RefreshSniperTowerMinFireRange(false);
        RefreshSniperTowerFireRate(false);
        RefreshSniperTowerProjectileSpeed(false);
        RefreshLaserTowerDamage(false);
        RefreshLaserTowerFireRate(false);

        // Each Refresh call above ran RemoveAllListeners on its button, which also removed the
        // click sound listener. Hooking again puts the sound back.
        HookSoundToAllButtons();
    }

    /// <summary>
    /// A height of 0 or less keeps the prefab's own height. A positive height replaces only the
    /// vertical size, measured against the current anchors.
    /// </summary>
    private void InsertSpacer(float height)
    {
        GameObject gObject = Instantiate(SpacerPrefab, UpgradesPanelParent.transform) as GameObject;
        if(height > 0)
        {
            gObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }

    /// <summary>
    /// Clones the heading prefab under the same parent as the panels, so it takes its place in the
    /// list by call order like a spacer, then sets its text.
    /// </summary>
    private void InsertTowerHeading(string text)
    {
        GameObject gObject = Instantiate(TowerHeadingPrefab, UpgradesPanelParent.transform) as GameObject;
        Text heading = gObject.GetComponent<Text>();
        heading.text = text;
    }

    /// <summary>
    /// Pattern shared by every Refresh method. A value of true clones a new panel and names it,
    /// while false finds the panel Start created. Either path then rewrites the labels, the
    /// progress, the button listener and the button's enabled state from freshly loaded player
    /// data.
    /// </summary>
    private void RefreshBasicTowerDamage(bool instatiate)
    {
        GameObject gObject;
        // The name is the only link between Start and later refreshes. Transform.Find returns the
        // first child with a matching name, so no two panels may share it.
        var UniqueName = "BasicTowerDamageUpgradePanel";
        if (instatiate)
        {
            // Instantiate with a parent adds the clone as that parent's last child. The name is
            // assigned straight after, before anything tries to look it up.
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // Requires that Start already made a child with this exact name. Otherwise Find
            // returns null and reading gameObject from it throws.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        // These lookups run on every refresh and are not cached. A missing child makes the
        // following .text or onClick access throw.
        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        // Receives the raw owned level through SetProgress, the same number shown in the level
        // label.
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        // The name and description come from the shared definitions, not from player data, so they
        // read the same on every refresh.
        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.BasicTower.ProjectileDamage.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.BasicTower.ProjectileDamage.Description;

        // Loaded again on each call so that the level and balance include a purchase made a moment
        // ago. Each Refresh method does its own load.
        PlayerData data =  StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.BasicTower.ProjectileDamageUpgradeLevel + progressText;
        menuItemController.SetProgress(data.TowerUpgrades.BasicTower.ProjectileDamageUpgradeLevel);
        // Without this, each refresh would stack one more purchase listener on the same button,
        // and a single click would run every one of them.
        upgradeItemButton.onClick.RemoveAllListeners();

        // Levels 0 through 9 take the purchase branch. A level of 10 or more goes to the MAX
        // branch.
        if(data.TowerUpgrades.BasicTower.ProjectileDamageUpgradeLevel < 10)
        {
            // The offset 1 reads the level after the one the player owns, so at level 0 the button
            // shows the level-1 price. The cap check above keeps that level within 1 to 10.
            // nextLevel is taken before the listener is attached and is captured by the delegate.
            // The click buys exactly the level that was priced here. The next refresh replaces the
            // listener with one bound to the following level.
            var nextLevel = GameUpgradesManager.GetBasicTowerProjectileDamage(1);
            // The label shows the price of the level this button will buy, taken from the same
            // nextLevel object the delegate captures.
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // The level passed in is nextLevel.UpgradeLevel as it was when this refresh
                    // ran, not a value read again at click time.
                    GameUpgradesManager.BuyBasicTowerProjectileDamageUpgrade(nextLevel.UpgradeLevel);
                    // The balance is shared by all panels, so one purchase can make other buttons
                    // unaffordable. Every panel is therefore rebuilt, not just this one.
                    RefreshAllItems();
                    // Runs after the list is rebuilt, so the main menu updates its player data
                    // once the panels already show the new state.
                    ui.RefreshPlayerData();
                }
            );
            // Affordability is fixed at refresh time. A balance equal to the price enables the
            // button, so a balance of 300 and a price of 300 gives a clickable button.
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // At the cap the button is disabled and labelled MAX. The RemoveAllListeners call
            // above has left it with no purchase listener.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Same flow as RefreshBasicTowerDamage, applied to the basic tower's fire-range upgrade and
    /// its FireRangeUpgradeLevel.
    /// </summary>
    private void RefreshBasicTowerFireRange(bool instatiate)
    {
        GameObject gObject;
        // Start uses this name to create the panel and RefreshAllItems uses it to find the panel
        // again. Both paths run through this method, so the name stays the same.
        var UniqueName = "BasicTowerFireRangeUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.BasicTower.FireRange.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.BasicTower.FireRange.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.BasicTower.FireRangeUpgradeLevel + progressText;
        // The progress widget and the "n / 10" label both take FireRangeUpgradeLevel, so they
        // always show the same number.
        menuItemController.SetProgress(data.TowerUpgrades.BasicTower.FireRangeUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        // The cap test reads the same stored level as the label, so a panel showing "10 / 10"
        // always goes to the MAX branch.
        if(data.TowerUpgrades.BasicTower.FireRangeUpgradeLevel < 10)
        {
            var nextLevel = GameUpgradesManager.GetBasicTowerFireRange(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // Calls the fire-range purchase with the level captured in nextLevel, then
                    // rebuilds every panel and refreshes the main menu, in that order.
                    GameUpgradesManager.BuyBasicTowerFireRangeUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            // Compares the balance loaded at the top of this call with the displayed price, so the
            // enabled state matches what the label shows.
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // Disables the button and shows MAX in place of a price once the fire-range level
            // reaches 10.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Fire-rate upgrade for the basic tower. The structure matches the other Refresh methods, and
    /// only the definitions, data fields and GameUpgradesManager calls differ.
    /// </summary>
    private void RefreshBasicTowerFireRate(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "BasicTowerFireRateUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // Used when RefreshAllItems rebuilds the list. Start must already have created
            // "BasicTowerFireRateUpgradePanel" under UpgradesPanelParent.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.BasicTower.FireRate.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.BasicTower.FireRate.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.BasicTower.FireRateUpgradeLevel + progressText;
        // FireRateUpgradeLevel drives the progress widget, the level label and the cap test below.
        menuItemController.SetProgress(data.TowerUpgrades.BasicTower.FireRateUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.BasicTower.FireRateUpgradeLevel < 10)
        {
            // The price and the level passed to the buy call both come from this one nextLevel
            // value, so the label and the purchase cannot disagree within one refresh.
            var nextLevel = GameUpgradesManager.GetBasicTowerFireRate(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // The purchase goes through GameUpgradesManager. This controller only shows
                    // the stored state again afterwards by reloading it.
                    GameUpgradesManager.BuyBasicTowerFireRateUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            // With a balance of 100 and a price of 150 the button is disabled. It stays disabled
            // until a later refresh sees enough balance.
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Projectile-speed upgrade for the basic tower. Start creates it fourth in the basic tower
    /// group, straight after the fire-range panel.
    /// </summary>
    private void RefreshBasicTowerProjectileSpeed(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "BasicTowerProjectileSpeedUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // This lookup searches only the direct children of UpgradesPanelParent. The panel must
            // therefore stay a direct child and keep this name.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.BasicTower.ProjectileSpeed.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.BasicTower.ProjectileSpeed.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.BasicTower.ProjectileSpeedUpgradeLevel + progressText;
        // SetProgress receives the raw level. Any scaling of it against the cap of 10 happens
        // inside TowerUpgradeMenuItemController.
        menuItemController.SetProgress(data.TowerUpgrades.BasicTower.ProjectileSpeedUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.BasicTower.ProjectileSpeedUpgradeLevel < 10)
        {
            // The argument 1 is the same one every Refresh method passes to its GetX call when
            // pricing the button.
            var nextLevel = GameUpgradesManager.GetBasicTowerProjectileSpeed(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // Buys the basic tower projectile-speed level captured above. RefreshAllItems
                    // then installs a new listener for whatever level follows.
                    GameUpgradesManager.BuyBasicTowerProjectileSpeedUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // Maxed branch for basic tower projectile speed. No price is shown and the button
            // cannot be clicked.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Slow tower efficiency upgrade. Start creates it as the first panel after the second spacer,
    /// and it follows the same create-or-find and rewrite flow.
    /// </summary>
    private void RefreshSlowTowerEfficiency(bool instatiate)
    {
        GameObject gObject;
        // The panel name is spelled "SlowTowerEffciencyUpgradePanel". Create and lookup both use
        // this same literal, so they match each other.
        var UniqueName = "SlowTowerEffciencyUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.SlowTower.SlowEfficiency.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.SlowTower.SlowEfficiency.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.SlowTower.SlowEfficiencyUpgradeLevel + progressText;
        // Reads SlowEfficiencyUpgradeLevel under the slow tower's upgrade data for the progress
        // widget, the label and the cap test.
        menuItemController.SetProgress(data.TowerUpgrades.SlowTower.SlowEfficiencyUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.SlowTower.SlowEfficiencyUpgradeLevel < 10)
        {
            // Prices the next slow-efficiency level through GetSlowTowerSlowEfficiency. Its result
            // supplies both the Price shown and the UpgradeLevel bought.
            var nextLevel = GameUpgradesManager.GetSlowTowerSlowEfficiency(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // The purchase call is BuySlowTowerSlowEfficiency, which unlike most buy calls
                    // in this controller has no Upgrade suffix. It receives the captured level.
                    GameUpgradesManager.BuySlowTowerSlowEfficiency(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            // Enabled only when the stored balance covers the slow-efficiency price shown on the
            // label.
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // The slow-efficiency panel stops offering purchases at level 10, matching the " / 10"
            // suffix on its level label.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Slow tower range upgrade. It is the last panel in the slow tower group and sits before the
    /// third spacer in the list.
    /// </summary>
    private void RefreshSlowTowerRange(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "SlowTowerRangeUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // Found by the literal "SlowTowerRangeUpgradePanel". Renaming it here would also
            // change the name Start assigns, since both paths use the same variable.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.SlowTower.SlowRange.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.SlowTower.SlowRange.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.SlowTower.SlowRangeUpgradeLevel + progressText;
        // SlowRangeUpgradeLevel is read from the freshly loaded data and sent to the progress
        // widget.
        menuItemController.SetProgress(data.TowerUpgrades.SlowTower.SlowRangeUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.SlowTower.SlowRangeUpgradeLevel < 10)
        {
            // Uses GetSlowTowerSlowRange to build the price label and the level the delegate will
            // buy.
            var nextLevel = GameUpgradesManager.GetSlowTowerSlowRange(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // BuySlowTowerSlowRange also has no Upgrade suffix. After buying, the whole
                    // list is rebuilt so every panel sees the reduced balance.
                    GameUpgradesManager.BuySlowTowerSlowRange(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            // The same balance-versus-price rule as every other panel, evaluated against this
            // method's own load of player data.
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Missile tower damage upgrade. It opens the missile group and takes its name and description
    /// from MissileTower.ProjectileDamage.
    /// </summary>
    private void RefreshMissileTowerDamage(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "MissileTowerDamageUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // Looked up by "MissileTowerDamageUpgradePanel". The missile and basic damage panels
            // have different names, so each lookup reaches its own panel.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.MissileTower.ProjectileDamage.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.MissileTower.ProjectileDamage.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.MissileTower.ProjectileDamageUpgradeLevel + progressText;
        // Uses the missile tower's ProjectileDamageUpgradeLevel, which is a separate field from
        // the basic tower's field of the same name.
        menuItemController.SetProgress(data.TowerUpgrades.MissileTower.ProjectileDamageUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.MissileTower.ProjectileDamageUpgradeLevel < 10)
        {
            // The next missile damage level is priced through GetMissileTowerProjectileDamage and
            // captured for the click handler.
            var nextLevel = GameUpgradesManager.GetMissileTowerProjectileDamage(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // The captured UpgradeLevel goes to BuyMissileTowerProjectileDamageUpgrade.
                    // The refresh that follows loads the saved result.
                    GameUpgradesManager.BuyMissileTowerProjectileDamageUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // At level 10 the missile damage button shows MAX and stays disabled until the stored
            // level changes.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// The panel is named for missile speed but reads the missile tower's ProjectileSpeed
    /// definition and its ProjectileSpeedUpgradeLevel.
    /// </summary>
    private void RefreshMissileTowerMissileSpeed(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "MissileTowerMissileSpeedUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // Start creates this panel second in the missile group. RefreshAllItems calls it
            // second as well, though the call order has no effect on lookup by name.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.MissileTower.ProjectileSpeed.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.MissileTower.ProjectileSpeed.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.MissileTower.ProjectileSpeedUpgradeLevel + progressText;
        // The progress widget shows the missile tower's ProjectileSpeedUpgradeLevel, the same
        // value written into the "n / 10" label above.
        menuItemController.SetProgress(data.TowerUpgrades.MissileTower.ProjectileSpeedUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.MissileTower.ProjectileSpeedUpgradeLevel < 10)
        {
            // GetMissileTowerProjectileSpeed supplies the price and the level. Both are fixed when
            // this refresh runs.
            var nextLevel = GameUpgradesManager.GetMissileTowerProjectileSpeed(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // Buys the missile projectile-speed level. A refresh with false then replaces
                    // this listener, because each Refresh method starts by clearing the button.
                    GameUpgradesManager.BuyMissileTowerProjectileSpeedUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                // Disabled when the balance is below the missile speed price. It is enabled again
                // only by a later refresh that sees enough balance.
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Missile tower fire-range upgrade, filled from MissileTower.FireRange in the definitions and
    /// in the stored player data.
    /// </summary>
    private void RefreshMissileTowerFireRange(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "MissileTowerFireRangeUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // Lookup by "MissileTowerFireRangeUpgradePanel". This name differs from
            // "BasicTowerFireRangeUpgradePanel", so the two fire-range panels stay apart.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.MissileTower.FireRange.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.MissileTower.FireRange.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.MissileTower.FireRangeUpgradeLevel + progressText;
        // MissileTower.FireRangeUpgradeLevel sets both the progress widget and the cap decision
        // below.
        menuItemController.SetProgress(data.TowerUpgrades.MissileTower.FireRangeUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.MissileTower.FireRangeUpgradeLevel < 10)
        {
            // Prices the missile fire-range step with GetMissileTowerFireRange. The button label
            // then reads the "UPGRADE $ " prefix followed by that price.
            var nextLevel = GameUpgradesManager.GetMissileTowerFireRange(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // After BuyMissileTowerFireRangeUpgrade, the delegate rebuilds the list and
                    // then refreshes the main menu's player data.
                    GameUpgradesManager.BuyMissileTowerFireRangeUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // The missile fire-range button is disabled and reads MAX when its stored level is 10
            // or more.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Missile tower fire-rate upgrade, using MissileTower.FireRate from the definitions and
    /// FireRateUpgradeLevel from the player's missile tower data.
    /// </summary>
    private void RefreshMissileTowerFireRate(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "MissileTowerFireRateUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // The create and find branches both end with gObject naming the same panel, so
            // everything after them runs the same on both paths.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.MissileTower.FireRate.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.MissileTower.FireRate.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.MissileTower.FireRateUpgradeLevel + progressText;
        // The stored missile fire-rate level feeds the progress widget.
        menuItemController.SetProgress(data.TowerUpgrades.MissileTower.FireRateUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.MissileTower.FireRateUpgradeLevel < 10)
        {
            // GetMissileTowerFireRate prices this panel's next level for both the label and the
            // captured purchase.
            var nextLevel = GameUpgradesManager.GetMissileTowerFireRate(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // The purchase uses the level captured at refresh time. The refreshes that
                    // follow rebind the button to whatever comes next.
                    GameUpgradesManager.BuyMissileTowerFireRateUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            // The button is interactable exactly when the loaded balance is at least the missile
            // fire-rate price.
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Missile explosion upgrade. Its definitions and data fields are called
    /// ExplosionDamageMultiplier, while its Get and Buy calls are called ExplosionDamage.
    /// </summary>
    private void RefreshMissileTowerExplosionDamageMultiplier(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "MissileTowerExplosionDamageMultiplierUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // The longest panel name in the list,
            // "MissileTowerExplosionDamageMultiplierUpgradePanel", must match in Start and in
            // RefreshAllItems. Both go through this one variable.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.MissileTower.ExplosionDamageMultiplier.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.MissileTower.ExplosionDamageMultiplier.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.MissileTower.ExplosionDamageMultiplierUpgradeLevel + progressText;
        // ExplosionDamageMultiplierUpgradeLevel drives the progress widget, the label and the cap
        // test for this panel.
        menuItemController.SetProgress(data.TowerUpgrades.MissileTower.ExplosionDamageMultiplierUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.MissileTower.ExplosionDamageMultiplierUpgradeLevel < 10)
        {
            // GetMissileTowerExplosionDamage returns the value whose Price and UpgradeLevel this
            // panel shows and buys.
            var nextLevel = GameUpgradesManager.GetMissileTowerExplosionDamage(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // Calls BuyMissileTowerExplosionDamageUpgrade, then rebuilds the list from
                    // storage and refreshes the main menu.
                    GameUpgradesManager.BuyMissileTowerExplosionDamageUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // The explosion panel is capped at 10 like every other panel here. It shows MAX and
            // disables its button.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Sniper tower damage upgrade. It opens the sniper group that follows the fourth spacer and
    /// reads SniperTower.ProjectileDamage.
    /// </summary>
    private void RefreshSniperTowerDamage(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "SniperTowerDamageUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // Lookup by "SniperTowerDamageUpgradePanel" during RefreshAllItems. Start must already
            // have created it.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.SniperTower.ProjectileDamage.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.SniperTower.ProjectileDamage.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.SniperTower.ProjectileDamageUpgradeLevel + progressText;
        // The sniper damage level is sent to the progress widget just as it is written in the
        // label.
        menuItemController.SetProgress(data.TowerUpgrades.SniperTower.ProjectileDamageUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.SniperTower.ProjectileDamageUpgradeLevel < 10)
        {
            // GetSniperTowerProjectileDamage gives the price shown and the level bought. Both are
            // fixed until the next refresh.
            var nextLevel = GameUpgradesManager.GetSniperTowerProjectileDamage(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // Buys the captured sniper damage level. The full refresh then recomputes
                    // every button's enabled state from the new balance.
                    GameUpgradesManager.BuySniperTowerProjectileDamageUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // At the cap the sniper damage button shows MAX and cannot be clicked.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Sniper projectile-speed upgrade. Start creates it fourth in the sniper group, after the max
    /// fire-range panel, and RefreshAllItems calls it last among the sniper panels.
    /// </summary>
    private void RefreshSniperTowerProjectileSpeed(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "SniperTowerProjectileSpeedUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // Found through Transform.Find under UpgradesPanelParent by
            // "SniperTowerProjectileSpeedUpgradePanel".
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.SniperTower.ProjectileSpeed.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.SniperTower.ProjectileSpeed.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.SniperTower.ProjectileSpeedUpgradeLevel + progressText;
        // The stored sniper projectile-speed level is shown as progress and is compared with 10
        // below.
        menuItemController.SetProgress(data.TowerUpgrades.SniperTower.ProjectileSpeedUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.SniperTower.ProjectileSpeedUpgradeLevel < 10)
        {
            // Prices the next sniper projectile-speed level through GetSniperTowerProjectileSpeed.
            var nextLevel = GameUpgradesManager.GetSniperTowerProjectileSpeed(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // The purchase uses the level captured in nextLevel, so a click always buys
                    // the step whose price is on the label.
                    GameUpgradesManager.BuySniperTowerProjectileSpeedUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // Once the level reaches 10, the sniper projectile-speed button is disabled and
            // labelled MAX.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Sniper maximum fire-range upgrade. It is kept as a separate panel from the minimum
    /// fire-range upgrade, each with its own stored level.
    /// </summary>
    private void RefreshSniperTowerMaxFireRange(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "SniperTowerMaxFireRangeUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // The max and min range panels have different names, so each Find lands on its own
            // panel.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.SniperTower.MaxFireRange.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.SniperTower.MaxFireRange.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.SniperTower.MaxFireRangeUpgradeLevel + progressText;
        // MaxFireRangeUpgradeLevel is read independently of MinFireRangeUpgradeLevel. Buying one
        // leaves the other's progress unchanged.
        menuItemController.SetProgress(data.TowerUpgrades.SniperTower.MaxFireRangeUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.SniperTower.MaxFireRangeUpgradeLevel < 10)
        {
            // GetSniperTowerMaxFireRange provides the price and the level for this panel's button.
            var nextLevel = GameUpgradesManager.GetSniperTowerMaxFireRange(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // Buys the captured max-range level. The refresh that follows reloads both
                    // sniper range panels along with all the others.
                    GameUpgradesManager.BuySniperTowerMaxFireRangeUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // Max-range button at the cap, disabled with the MAX label.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Sniper minimum fire-range upgrade. Start creates it last in the sniper group, just before
    /// the spacer for the laser tower.
    /// </summary>
    private void RefreshSniperTowerMinFireRange(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "SniperTowerMinFireRangeUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // Found through the name "SniperTowerMinFireRangeUpgradePanel", which Start set when
            // it created the panel.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.SniperTower.MinFireRange.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.SniperTower.MinFireRange.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.SniperTower.MinFireRangeUpgradeLevel + progressText;
        // MinFireRangeUpgradeLevel supplies the progress value for this panel.
        menuItemController.SetProgress(data.TowerUpgrades.SniperTower.MinFireRangeUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.SniperTower.MinFireRangeUpgradeLevel < 10)
        {
            // GetSniperTowerMinFireRange prices the next min-range step for the label and the
            // delegate.
            var nextLevel = GameUpgradesManager.GetSniperTowerMinFireRange(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // Buys the captured min-range level. RefreshAllItems then reloads storage and
                    // rewires every panel.
                    GameUpgradesManager.BuySniperTowerMinFireRangeUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // Min-range button at the cap, disabled and showing MAX.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Sniper fire-rate upgrade, filled from SniperTower.FireRate and the sniper tower's
    /// FireRateUpgradeLevel.
    /// </summary>
    private void RefreshSniperTowerFireRate(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "SniperTowerFireRateUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // Lookup branch used by RefreshAllItems. It reaches the panel Start named
            // "SniperTowerFireRateUpgradePanel".
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.SniperTower.FireRate.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.SniperTower.FireRate.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.SniperTower.FireRateUpgradeLevel + progressText;
        // The sniper fire-rate level goes to the progress widget and to the cap test.
        menuItemController.SetProgress(data.TowerUpgrades.SniperTower.FireRateUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.SniperTower.FireRateUpgradeLevel < 10)
        {
            // GetSniperTowerFireRate gives the price and level bound to this button until the next
            // refresh.
            var nextLevel = GameUpgradesManager.GetSniperTowerFireRate(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // Buys the sniper fire-rate level captured above, then rebuilds the list and
                    // refreshes the main menu.
                    GameUpgradesManager.BuySniperTowerFireRateUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // At level 10 the sniper fire-rate button is disabled and labelled MAX.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Laser tower damage upgrade, one of two laser panels. Its text comes from
    /// LaserTower.ProjectileDamage.
    /// </summary>
    private void RefreshLaserTowerDamage(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "LaserTowerDamageUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // Found by "LaserTowerDamageUpgradePanel". Start creates it after the last spacer.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.LaserTower.ProjectileDamage.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.LaserTower.ProjectileDamage.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.LaserTower.ProjectileDamageUpgradeLevel + progressText;
        // The laser damage level drives the progress widget, the level label and the cap test.
        menuItemController.SetProgress(data.TowerUpgrades.LaserTower.ProjectileDamageUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.LaserTower.ProjectileDamageUpgradeLevel < 10)
        {
            // GetLaserTowerProjectileDamage prices the next laser damage level.
            var nextLevel = GameUpgradesManager.GetLaserTowerProjectileDamage(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // Buys the captured laser damage level. The full refresh then updates every
                    // panel's price and enabled state.
                    GameUpgradesManager.BuyLaserTowerProjectileDamageUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // Laser damage at the cap shows MAX and cannot be bought.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Laser tower fire-rate upgrade. It is the last panel Start creates and the last one
    /// RefreshAllItems refreshes.
    /// </summary>
    private void RefreshLaserTowerFireRate(bool instatiate)
    {
        GameObject gObject;
        var UniqueName = "LaserTowerFireRateUpgradePanel";
        if (instatiate)
        {
            gObject = Instantiate(UpgradePanelPrefab, UpgradesPanelParent.transform) as GameObject;
            gObject.name = UniqueName;
        } else {
            // Lookup by "LaserTowerFireRateUpgradePanel" under UpgradesPanelParent.
            gObject = UpgradesPanelParent.transform.Find(UniqueName).gameObject;
        }

        Text upgradeItemName = gObject.transform.Find(upgradeNameText).GetComponent<Text>();
        Text upgradeItemDescription = (Text)gObject.transform.Find(upgradeDescriptionText).GetComponent("Text");
        Text upgradeItemCurrentLevel = gObject.transform.Find(upgradeCurrentLevelText).GetComponent<Text>();
        Button upgradeItemButton = (Button)gObject.transform.Find(upgradeButton).GetComponent("Button");
        Text upgradeItemButtonText = (Text)upgradeItemButton.transform.Find(buttonText).GetComponent("Text");
        TowerUpgradeMenuItemController menuItemController = gObject.GetComponent<TowerUpgradeMenuItemController>();

        upgradeItemName.text = GameUpgradesManager.TowerUpgradesDefinitions.LaserTower.FireRate.Name;
        upgradeItemDescription.text = GameUpgradesManager.TowerUpgradesDefinitions.LaserTower.FireRate.Description;

        PlayerData data = StorageController.LoadPlayerData();
        upgradeItemCurrentLevel.text = data.TowerUpgrades.LaserTower.FireRateUpgradeLevel + progressText;
        // The laser fire-rate level drives the progress widget, the level label and the cap test.
        menuItemController.SetProgress(data.TowerUpgrades.LaserTower.FireRateUpgradeLevel);
        upgradeItemButton.onClick.RemoveAllListeners();

        if(data.TowerUpgrades.LaserTower.FireRateUpgradeLevel < 10)
        {
            // GetLaserTowerFireRate supplies the price label and the level bound to the click.
            var nextLevel = GameUpgradesManager.GetLaserTowerFireRate(1);
            upgradeItemButtonText.text = priceText + nextLevel.Price;
            upgradeItemButton.onClick.AddListener(
                delegate{
                    // Buys the laser fire-rate level captured above. The rebuild that follows also
                    // installs the next listener on this button.
                    GameUpgradesManager.BuyLaserTowerFireRateUpgrade(nextLevel.UpgradeLevel);
                    RefreshAllItems();
                    ui.RefreshPlayerData();
                }
            );
            if(data.OGCBalance >= nextLevel.Price)
            {
                upgradeItemButton.interactable = true;
            }
            else
            {
                upgradeItemButton.interactable = false;
            }
        }
        else
        {
            // Laser fire-rate at the cap shows MAX and the button stays disabled.
            upgradeItemButton.interactable = false;
            upgradeItemButtonText.text = maxText;
        }
    }

    /// <summary>
    /// Adds a click-sound listener to each button under this controller's GameObject. Both Start
    /// and RefreshAllItems call it after their panels are written.
    /// </summary>
    public void HookSoundToAllButtons()
    {
        // With no audio source assigned the method returns without touching any button.
        if(ClickSoundAudioSource != null) 
        {
            // Passing true also collects buttons on inactive children, so hidden buttons get the
            // sound as well.
            Button[] buttons = GetComponentsInChildren<Button>(true);

            foreach (Button b in buttons)
            {
                // The listener is added next to any listener the button already has. On upgrade
                // buttons it is added after the purchase listener set during that refresh.
                b.onClick.AddListener(delegate {ClickSoundAudioSource.Play();} );
            }
        }
    }
}

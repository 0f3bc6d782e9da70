/*
 * Builds the in-game shop from the default IAP product catalog and handles both ways of buying:
 * real money through Unity IAP buttons, and in-game currency (OGC) through plain UI buttons.
 * OnEnable starts a coroutine that first creates one UI item per catalog product, then keeps
 * InitializationPanel visible until the codeless IAP listener reports it is ready. Each item's
 * real-money button reports to OnProductPurchaseComplete, and each consumable's OGC button calls
 * OnProductOGCPurchase. Both handlers load PlayerData from StorageController on every call, add
 * power-ups or set ownership flags by product id, save, and ask the main menu to refresh. Player
 * data is not cached in this class; each method reads the stored copy itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class ShopController : MonoBehaviour {

    /// <summary>
    /// Parent under which every shop item clone is instantiated, so items appear in catalog order.
    /// </summary>
    public GameObject ShopPanelReference;
    /// <summary>
    /// The prefab must have direct children named BuyOGCButton, OwnedSign, BuyRealMoneyButton,
    /// Icon, Name and Description, because Transform.Find without a path only searches direct
    /// children. BuyOGCButton needs a child PriceText, and an IAPButton must exist somewhere in the
    /// hierarchy. A missing child makes Find return null and the later access throw.
    /// </summary>
    public GameObject ShopItemPrefabReference;
    /// <summary>
    /// Must carry a MainMenuController component; it is looked up with GetComponent after every
    /// successful purchase.
    /// </summary>
    public GameObject MainMenuControllerReference;
    /// <summary>
    /// Activated after every OGC purchase attempt, whether it succeeds or fails; nothing in this
    /// class hides it again.
    /// </summary>
    public GameObject OGCPurchaseMessagePanel;
    public Text OGCPurchaseMessageText;
    /// <summary>
    /// Shown while the IAP listener initializes and deactivated by ShopInitializationCheck once it
    /// reports completion.
    /// </summary>
    public GameObject InitializationPanel;

    /// <summary>
    /// Icon sprites are chosen per product id in SetIconNameAndDescription, one small and one big
    /// sprite per pack kind.
    /// </summary>
    public Sprite SmallFrenzyIconSprite;
    public Sprite BigFrenzyIconSprite;
    public Sprite SmallFreezeIconSprite;
    public Sprite BigFreezeIconSprite;
    public Sprite SmallBombIconSprite;
    public Sprite BigBombIconSprite;
    public Sprite SmallOneWaveIconSprite;
    public Sprite BigOneWaveIconSprite;
    public Sprite SmallTwoWavesIconSprite;
    public Sprite BigTwoWavesIconSprite;
    public Sprite SmallThreeWavesIconSprite;
    public Sprite BigThreeWavesIconSprite;
    public Sprite SmallMixedIconSprite;
    public Sprite BigMixedIconSprite;
    /// <summary>
    /// Used for the two non-consumable products, which have no small or big variant.
    /// </summary>
    public Sprite ConversionRatioIconSprite;
    public Sprite AdsRemoverIconSprite;

    /// <summary>
    /// Runs on every enable, so InitializeShop is called again each time the shop object becomes
    /// active.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(ShopInitializationCheck());
    }

    /// <summary>
    /// Items are built synchronously before the first yield, so they exist even while the
    /// initialization panel still covers them. If initialization is already complete, the loop is
    /// skipped and the panel is hidden in the same frame.
    /// </summary>
    IEnumerator ShopInitializationCheck()
    {
        InitializeShop();
        // Polled once per second, so the panel can stay up for up to a second after initialization
        // finishes. If the flag never turns true, the panel never hides.
        while(!CodelessIAPStoreListener.initializationComplete)
        {
            yield return new WaitForSeconds(1.0f);
        }
        InitializationPanel.SetActive(false);
    }

    void InitializeShop()
    {    
        
        // Iterates every product in the catalog asset, consumable or not, creating one UI item for
        // each.
        ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();
        foreach(ProductCatalogItem product in catalog.allProducts)
        {   

            GameObject shopItemPrefabClone = Instantiate(ShopItemPrefabReference, ShopPanelReference.transform);
            // GetComponentInChildren also checks the clone itself and returns the first IAPButton
            // it finds.
            IAPButton purchaseButton = shopItemPrefabClone.GetComponentInChildren<IAPButton>();
            purchaseButton.productId = product.id;
            // Every item shares this one handler, which tells products apart by the Product's
            // definition id.
            purchaseButton.onPurchaseComplete.AddListener(OnProductPurchaseComplete);

            Transform ogcButton = shopItemPrefabClone.transform.Find("BuyOGCButton");
            Transform ownedSign = shopItemPrefabClone.transform.Find("OwnedSign");
            Transform purchaseButtonTransform = shopItemPrefabClone.transform.Find("BuyRealMoneyButton");
            // Non-consumables lose their OGC button, so they can only be bought with real money.
            if(product.type == ProductType.NonConsumable)
            {
                ogcButton.gameObject.SetActive(false);

                // Ownership is read from freshly loaded player data. Instead of deactivating the
                // buy button, the code moves it to world position (2000, 2000) and shows
                // OwnedSign. Non-consumables other than these two ids keep their button and no
                // sign.
                if(product.id == Constants.AdsRemoverProductId)
                {
                    PlayerData playerData = StorageController.LoadPlayerData(null);
                    if(playerData.AdsRemoverProductOwned)
                    {
                        purchaseButtonTransform.transform.position = new Vector2(2000, 2000);
                        ownedSign.gameObject.SetActive(true);
                    }
                }

                // Same handling as the ads remover, driven by ConversionRatioProductOwned, which
                // OnProductPurchaseComplete sets.
                if(product.id == Constants.ConversionRatioProductId)
                {
                    PlayerData playerData = StorageController.LoadPlayerData(null);
                    if(playerData.ConversionRatioProductOwned)
                    {
                        purchaseButtonTransform.transform.position = new Vector2(2000, 2000);
                        ownedSign.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                // Every consumable gets an OGC button wired to its own product id.
                SetOGCBuy(product.id, ogcButton);
            }

            Transform icon = shopItemPrefabClone.transform.Find("Icon");
            // This local named name hides the inherited MonoBehaviour name property for the rest
            // of the loop body.
            Transform name = shopItemPrefabClone.transform.Find("Name");
            Transform description = shopItemPrefabClone.transform.Find("Description");
            SetIconNameAndDescription(product.id, icon, name, description);
        }
    }

    /// <summary>
    /// The lambda captures this call's productId parameter, so each button buys its own product
    /// even though all buttons are created in one loop. AddListener adds to existing listeners on
    /// the button.
    /// </summary>
    void SetOGCBuy(string productId, Transform buttonTransform)
    {
        Button button = buttonTransform.GetComponent<Button>();
        button.onClick.AddListener(()=>{
            OnProductOGCPurchase(productId);
        });

        // PriceText must be a direct child of the OGC button and carry a Text component.
        Text priceText = buttonTransform.Find("PriceText").GetComponent<Text>();

        // Big packs, including the big mixed pack, are priced at BigPackOGCPrice. An id in neither
        // list leaves the prefab's price text unchanged.
        if(productId == Constants.BigBombPackProductId || productId == Constants.BigFreezePackProductId ||
        productId == Constants.BigFrenzyPackProductId || productId == Constants.BigMixedProductId ||
        productId == Constants.BigThreeWavesProductId || productId == Constants.BigSpawnWavePackProductId ||
        productId == Constants.BigSpawnTwoWavesProductId)
        {
            // The OGC price is an in-game currency amount, shown with a "$ " prefix and formatted
            // with DefaultWholeNumberFormat.
            priceText.text = "$ " + Constants.BigPackOGCPrice.ToString(Constants.DefaultWholeNumberFormat);
        }

        // Small packs, including the small mixed pack, are priced at SmallPackOGCPrice.
        if(productId == Constants.SmallBombPackProductId || productId == Constants.SmallFreezePackProductId ||
        productId == Constants.SmallFrenzyPackProductId || productId == Constants.SmallMixedProductId ||
        productId == Constants.SmallSpawnThreeWavesProductId || productId == Constants.SmallSpawnTwoWavesProductId ||
        productId == Constants.SmallSpawnWavePackProductId)
        {
            priceText.text = "$ " + Constants.SmallPackOGCPrice.ToString(Constants.DefaultWholeNumberFormat);
        }
    }        
    /// <summary>
    /// Each if is checked on its own, with no early exit. An unmatched id leaves the prefab's icon
    /// and texts unchanged. Icon needs an Image component, and Name and Description need Text
    /// components.
    /// </summary>
    void SetIconNameAndDescription(string productId, Transform icon, Transform name, Transform description)
    {

        if(productId == Constants.SmallBombPackProductId) 
        { 
            icon.GetComponent<Image>().sprite = SmallBombIconSprite;
            name.GetComponent<Text>().text = "SMALL BOMB PACK (10)";
            description.GetComponent<Text>().text = "This pack includes 10 Bomb Power Ups to be used in game.";
        }
        
        if(productId == Constants.BigBombPackProductId) 
        { 
            icon.GetComponent<Image>().sprite = BigBombIconSprite;
            name.GetComponent<Text>().text = "BIG BOMB PACK (30)";
            description.GetComponent<Text>().text = "This pack includes 30 Bomb Power Ups to be used in game.";
        }

        if(productId == Constants.SmallFrenzyPackProductId) 
        {             
            icon.GetComponent<Image>().sprite = SmallFrenzyIconSprite;
            name.GetComponent<Text>().text = "SMALL FRENZY PACK (10)";
            description.GetComponent<Text>().text = "This pack includes 10 Frenzy Power Ups to be used in game.";
        }

        if(productId == Constants.BigFrenzyPackProductId) 
        { 
            icon.GetComponent<Image>().sprite = BigFrenzyIconSprite;
            name.GetComponent<Text>().text = "BIG FRENZY PACK (30)";
            description.GetComponent<Text>().text = "This pack includes 30 Frenzy Power Ups to be used in game.";
        }

        if(productId == Constants.SmallFreezePackProductId) 
        { 
            icon.GetComponent<Image>().sprite = SmallFreezeIconSprite;
            name.GetComponent<Text>().text = "SMALL FREEZE PACK (10)";
            description.GetComponent<Text>().text = "This pack includes 10 Freeze Power Ups to be used in game.";
        }

        if(productId == Constants.BigFreezePackProductId) 
        { 
            icon.GetComponent<Image>().sprite = BigFreezeIconSprite;
            name.GetComponent<Text>().text = "BIG FREEZE PACK (30)";
            description.GetComponent<Text>().text = "This pack includes 30 Freeze Power Ups to be used in game.";
        }
        
        if(productId == Constants.SmallSpawnWavePackProductId) 
        { 
            icon.GetComponent<Image>().sprite = SmallOneWaveIconSprite;
            name.GetComponent<Text>().text = "SMALL ONE WAVE PACK (10)";
            description.GetComponent<Text>().text = "This pack includes 10 Spawn Wave Power Ups to be used in game.";
        }
        
        if(productId == Constants.BigSpawnWavePackProductId) 
        { 
            icon.GetComponent<Image>().sprite = BigOneWaveIconSprite;
            name.GetComponent<Text>().text = "BIG ONE WAVE PACK (30)";
            description.GetComponent<Text>().text = "This pack includes 30 Spawn Wave Power Ups to be used in game.";
        }

        if(productId == Constants.SmallSpawnTwoWavesProductId) 
        { 
            icon.GetComponent<Image>().sprite = SmallTwoWavesIconSprite;
            name.GetComponent<Text>().text = "SMALL TWO WAVES PACK (10)";
            description.GetComponent<Text>().text = "This pack includes 10 Spawn Two Waves Power Ups to be used in game.";
        }

        if(productId == Constants.BigSpawnTwoWavesProductId) 
        { 
            icon.GetComponent<Image>().sprite = BigTwoWavesIconSprite;
            name.GetComponent<Text>().text = "BIG TWO WAVES PACK (30)";
            description.GetComponent<Text>().text = "This pack includes 30 Spawn Two Waves Power Ups to be used in game.";
        }

        if(productId == Constants.SmallSpawnThreeWavesProductId) 
        { 
            icon.GetComponent<Image>().sprite = SmallThreeWavesIconSprite;
            name.GetComponent<Text>().text = "SMALL THREE WAVES PACK (10)";
            description.GetComponent<Text>().text = "This pack includes 10 Spawn Three Waves Power Ups to be used in game";
        }
        
        if(productId == Constants.BigThreeWavesProductId) 
        { 
            icon.GetComponent<Image>().sprite = BigThreeWavesIconSprite;
            name.GetComponent<Text>().text = "BIG THREE WAVES PACK (30)";
            description.GetComponent<Text>().text = "This pack includes 30 Spawn Three Waves Power Ups to be used in game";
        }

        // The count in the name is derived: 2 of each of the six power-up kinds is 12, matching
        // the +2 per counter in both purchase handlers.
        if(productId == Constants.SmallMixedProductId) 
        { 
            icon.GetComponent<Image>().sprite = SmallMixedIconSprite;
            name.GetComponent<Text>().text = "SMALL MIXED PACK (12)";
            description.GetComponent<Text>().text = "This pack includes 2 of each power up available in game.";
        }
        
        // 6 of each of the six kinds gives the 36 shown, matching the +6 per counter in the
        // purchase handlers.
        if(productId == Constants.BigMixedProductId) 
        { 
            icon.GetComponent<Image>().sprite = BigMixedIconSprite;
            name.GetComponent<Text>().text = "BIG MIXED PACK (36)";
            description.GetComponent<Text>().text = "This pack includes 6 of each power up available in game";
        }

        if(productId == Constants.ConversionRatioProductId) {
            icon.GetComponent<Image>().sprite = ConversionRatioIconSprite;
            name.GetComponent<Text>().text = "DOUBLE MONEY";
            description.GetComponent<Text>().text = "When you buy this, you will obtain twice more money from each finished level";
        }

        if(productId == Constants.AdsRemoverProductId) {
            icon.GetComponent<Image>().sprite = AdsRemoverIconSprite;
            name.GetComponent<Text>().text = "REMOVE ADS";
            description.GetComponent<Text>().text = "Enjoy Build & Defend without ADs";
        }
    }

    /// <summary>
    /// Receives the Product from an IAPButton on purchase completion. The definition id selects the
    /// grant: a single pack adds SmallPackSize or BigPackSize to one counter, a mixed pack adds to
    /// all six, and a non-consumable sets its owned flag. An unrecognized id still saves the
    /// unchanged data and refreshes the menu.
    /// </summary>
    public void OnProductPurchaseComplete(Product product)
    {
        // Loaded on each call, so the grant is added to the currently stored counts.
        PlayerData playerData = StorageController.LoadPlayerData(null);

        if(string.Equals(product.definition.id, Constants.SmallFrenzyPackProductId))
        {
            playerData.FrenzyPowerUpsCount += Constants.SmallPackSize;
        }
        if(string.Equals(product.definition.id, Constants.BigFrenzyPackProductId))
        {
            playerData.FrenzyPowerUpsCount += Constants.BigPackSize;
        }
        if(string.Equals(product.definition.id, Constants.SmallFreezePackProductId))
        {
            playerData.FreezePowerUpsCount += Constants.SmallPackSize;
        }
        if(string.Equals(product.definition.id, Constants.BigFreezePackProductId))
        {
            playerData.FreezePowerUpsCount += Constants.BigPackSize;
        }
        if(string.Equals(product.definition.id, Constants.SmallBombPackProductId))
        {
            playerData.BombPowerUpsCount += Constants.SmallPackSize;
        }
        if(string.Equals(product.definition.id, Constants.BigBombPackProductId))
        {
            playerData.BombPowerUpsCount += Constants.BigPackSize;
        }
        if(string.Equals(product.definition.id, Constants.SmallSpawnWavePackProductId))
        {
            playerData.SpawnWavePowerUpsCount += Constants.SmallPackSize;
        }
        if(string.Equals(product.definition.id, Constants.BigSpawnWavePackProductId))
        {
            playerData.SpawnWavePowerUpsCount += Constants.BigPackSize;
        }
        if(string.Equals(product.definition.id, Constants.SmallSpawnTwoWavesProductId))
        {
            playerData.SpawnTwoWavesPowerUpsCount += Constants.SmallPackSize;
        }
        if(string.Equals(product.definition.id, Constants.BigSpawnTwoWavesProductId))
        {
            playerData.SpawnTwoWavesPowerUpsCount += Constants.BigPackSize;
        }
        if(string.Equals(product.definition.id, Constants.SmallSpawnThreeWavesProductId))
        {
            playerData.SpawnThreeWavesPowerUpsCount += Constants.SmallPackSize;
        }
        if(string.Equals(product.definition.id, Constants.BigThreeWavesProductId))
        {
            playerData.SpawnThreeWavesPowerUpsCount += Constants.BigPackSize;
        }
        // The mixed grant is a literal 2 per counter rather than SmallPackSize.
        if(string.Equals(product.definition.id, Constants.SmallMixedProductId))
        {
            playerData.FrenzyPowerUpsCount += 2;
            playerData.FreezePowerUpsCount += 2;
            playerData.BombPowerUpsCount += 2;
            playerData.SpawnWavePowerUpsCount += 2;
            playerData.SpawnTwoWavesPowerUpsCount += 2;
            playerData.SpawnThreeWavesPowerUpsCount += 2;
        }
        if(string.Equals(product.definition.id, Constants.BigMixedProductId))
        {
            playerData.FrenzyPowerUpsCount += 6;
            playerData.FreezePowerUpsCount += 6;
            playerData.BombPowerUpsCount += 6;
            playerData.SpawnWavePowerUpsCount += 6;
            playerData.SpawnTwoWavesPowerUpsCount += 6;
            playerData.SpawnThreeWavesPowerUpsCount += 6;
        }
        // These flags are what InitializeShop reads to show OwnedSign the next time items are
        // built.
        if(string.Equals(product.definition.id, Constants.ConversionRatioProductId))
        {
            playerData.ConversionRatioProductOwned = true;
        }
        if(string.Equals(product.definition.id, Constants.AdsRemoverProductId))
        {
            playerData.AdsRemoverProductOwned = true;
        }
        // The grant is saved before the main menu is asked to refresh its player data.
        StorageController.Save(playerData, true, true);
        MainMenuControllerReference.GetComponent<MainMenuController>().RefreshPlayerData();
    }

    /// <summary>
    /// Buys a consumable pack with in-game currency. A branch applies only if the id matches and
    /// OGCBalance is at least the price, so a balance exactly equal to the price succeeds and
    /// leaves zero. On success the price is subtracted, power-ups are added, the data is saved and
    /// the menu refreshed. The outcome is shown in the message panel and sent as an analytics event
    /// either way.
    /// </summary>
    public void OnProductOGCPurchase(string producId)
    {
        PlayerData playerData = StorageController.LoadPlayerData(null);
        string insufficientAmountMessage = "PURCHASE FAILED, YOU DON'T HAVE ENOUGH MONEY";
        string successfulMessage = "PURCHASE SUCCESSFUL";
        bool sucessful = false;
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        // The analytics key is spelled "prductId"; anything reading this event must use that exact
        // key.
        eventData.Add("prductId", producId);

        // With distinct id constants, at most one branch can run, so "price" is added once at
        // most; Dictionary.Add would throw on a second "price" key.
        if(string.Equals(producId, Constants.SmallFrenzyPackProductId) && playerData.OGCBalance >= Constants.SmallPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.SmallPackOGCPrice;
            playerData.FrenzyPowerUpsCount += Constants.SmallPackSize;
            sucessful = true;
            eventData.Add("price", Constants.SmallPackOGCPrice);
        }
        if(string.Equals(producId, Constants.BigFrenzyPackProductId) && playerData.OGCBalance >= Constants.BigPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.BigPackOGCPrice;
            playerData.FrenzyPowerUpsCount += Constants.BigPackSize;
            sucessful = true;
            eventData.Add("price", Constants.BigPackOGCPrice);
        }
        if(string.Equals(producId, Constants.SmallFreezePackProductId) && playerData.OGCBalance >= Constants.SmallPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.SmallPackOGCPrice;
            playerData.FreezePowerUpsCount += Constants.SmallPackSize;
            sucessful = true;
            eventData.Add("price", Constants.SmallPackOGCPrice);
        }
        if(string.Equals(producId, Constants.BigFreezePackProductId) && playerData.OGCBalance >= Constants.BigPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.BigPackOGCPrice;
            playerData.FreezePowerUpsCount += Constants.BigPackSize;
            sucessful = true;
            eventData.Add("price", Constants.BigPackOGCPrice);
        }
        if(string.Equals(producId, Constants.SmallBombPackProductId) && playerData.OGCBalance >= Constants.SmallPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.SmallPackOGCPrice;
            playerData.BombPowerUpsCount += Constants.SmallPackSize;
            sucessful = true;
            eventData.Add("price", Constants.SmallPackOGCPrice);
        }
        if(string.Equals(producId, Constants.BigBombPackProductId) && playerData.OGCBalance >= Constants.BigPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.BigPackOGCPrice;
            playerData.BombPowerUpsCount += Constants.BigPackSize;
            sucessful = true;
            eventData.Add("price", Constants.BigPackOGCPrice);
        }
        if(string.Equals(producId, Constants.SmallSpawnWavePackProductId) && playerData.OGCBalance >= Constants.SmallPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.SmallPackOGCPrice;
            playerData.SpawnWavePowerUpsCount += Constants.SmallPackSize;
            sucessful = true;
            eventData.Add("price", Constants.SmallPackOGCPrice);
        }
        if(string.Equals(producId, Constants.BigSpawnWavePackProductId) && playerData.OGCBalance >= Constants.BigPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.BigPackOGCPrice;
            playerData.SpawnWavePowerUpsCount += Constants.BigPackSize;
            sucessful = true;
            eventData.Add("price", Constants.BigPackOGCPrice);
        }
        if(string.Equals(producId, Constants.SmallSpawnTwoWavesProductId) && playerData.OGCBalance >= Constants.SmallPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.SmallPackOGCPrice;
            playerData.SpawnTwoWavesPowerUpsCount += Constants.SmallPackSize;
            sucessful = true;
            eventData.Add("price", Constants.SmallPackOGCPrice);
        }
        if(string.Equals(producId, Constants.BigSpawnTwoWavesProductId) && playerData.OGCBalance >= Constants.BigPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.BigPackOGCPrice;
            playerData.SpawnTwoWavesPowerUpsCount += Constants.BigPackSize;
            sucessful = true;
            eventData.Add("price", Constants.BigPackOGCPrice);
        }
        if(string.Equals(producId, Constants.SmallSpawnThreeWavesProductId) && playerData.OGCBalance >= Constants.SmallPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.SmallPackOGCPrice;
            playerData.SpawnThreeWavesPowerUpsCount += Constants.SmallPackSize;
            sucessful = true;
            eventData.Add("price", Constants.SmallPackOGCPrice);
        }
        if(string.Equals(producId, Constants.BigThreeWavesProductId) && playerData.OGCBalance >= Constants.BigPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.BigPackOGCPrice;
            playerData.SpawnThreeWavesPowerUpsCount += Constants.BigPackSize;
            sucessful = true;
            eventData.Add("price", Constants.BigPackOGCPrice);
        }
        // The small mixed pack costs SmallPackOGCPrice and grants 2 of each kind, 12 in total.
        if(string.Equals(producId, Constants.SmallMixedProductId) && playerData.OGCBalance >= Constants.SmallPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.SmallPackOGCPrice;
            playerData.FrenzyPowerUpsCount += 2;
            playerData.FreezePowerUpsCount += 2;
            playerData.BombPowerUpsCount += 2;
            playerData.SpawnWavePowerUpsCount += 2;
            playerData.SpawnTwoWavesPowerUpsCount += 2;
            playerData.SpawnThreeWavesPowerUpsCount += 2;
            sucessful = true;
            eventData.Add("price", Constants.SmallPackOGCPrice);
        }
        // The big mixed pack costs BigPackOGCPrice and grants 6 of each kind, 36 in total.
        if(string.Equals(producId, Constants.BigMixedProductId) && playerData.OGCBalance >= Constants.BigPackOGCPrice)
        {
            playerData.OGCBalance -= Constants.BigPackOGCPrice;
            playerData.FrenzyPowerUpsCount += 6;
            playerData.FreezePowerUpsCount += 6;
            playerData.BombPowerUpsCount += 6;
            playerData.SpawnWavePowerUpsCount += 6;
            playerData.SpawnTwoWavesPowerUpsCount += 6;
            playerData.SpawnThreeWavesPowerUpsCount += 6;
            sucessful = true;
            eventData.Add("price", Constants.BigPackOGCPrice);
        }
        // Recorded for both outcomes, so every attempt produces one event with a success value.
        eventData.Add("success", sucessful);
        OGCPurchaseMessagePanel.SetActive(true);
        // Save happens only on success; after a failed attempt the loaded data is discarded and
        // nothing is persisted.
        if(sucessful)
        {
            StorageController.Save(playerData, true, true);
            MainMenuControllerReference.GetComponent<MainMenuController>().RefreshPlayerData();
            OGCPurchaseMessageText.text = successfulMessage;
            eventData.Add("message", successfulMessage);
        }
        else
        { 
            // This insufficient-money message is also shown when the id matches no branch, because
            // that case leaves sucessful false as well.
            OGCPurchaseMessageText.text = insufficientAmountMessage;
            eventData.Add("message", insufficientAmountMessage);
        }
        // Sends the Unity Analytics custom event with the product id, the price only on success,
        // the success flag and the shown message.
        UnityEngine.Analytics.Analytics.CustomEvent("OGC Product Purchase", eventData);
    }
}

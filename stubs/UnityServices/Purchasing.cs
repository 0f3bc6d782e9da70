// Stand-in for Unity IAP's codeless purchasing (UnityEngine.Purchasing): the product catalog that
// ships with the game, and a purchase button whose store always answers unpaid. Plain; not the real
// package; written from the game's calls (ShopController, IAPRestoreController).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
    }

    public class ProductCatalog
    {
        [JsonProperty("products")]
        private List<ProductCatalogItem> products = new List<ProductCatalogItem>();

        public ICollection<ProductCatalogItem> allProducts { get { return products; } }

        /// <summary>Reads Resources/IAPProductCatalog.json next to the assemblies; the store is then initialised.</summary>
        public static ProductCatalog LoadDefaultCatalog()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "IAPProductCatalog.json");
            ProductCatalog catalog = JsonConvert.DeserializeObject<ProductCatalog>(File.ReadAllText(path)) ?? new ProductCatalog();
            if (catalog.products == null) catalog.products = new List<ProductCatalogItem>();
            CodelessIAPStoreListener.initializationComplete = true;
            return catalog;
        }
    }

    public static class CodelessIAPStoreListener
    {
        /// <summary>True once the store has read the catalog (ProductCatalog.LoadDefaultCatalog).</summary>
        public static volatile bool initializationComplete;
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id) { this.id = id; }
        public string id { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
    }

    /// <summary>A button that buys (or restores) a catalog product. The store stand-in answers every
    /// click unpaid; only a test's own call to CompletePurchaseForTest completes a purchase.</summary>
    public class IAPButton : MonoBehaviour
    {
        public enum ButtonType { Purchase, Restore }

        [Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

        public string productId;
        public ButtonType buttonType = ButtonType.Purchase;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();

        private void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null) button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            if (buttonType == ButtonType.Restore)
            {
                Debug.Log("[IAP stand-in] restore: the store has no purchases to restore; nothing restored.");
                return;
            }
            Debug.Log("[IAP stand-in] purchase of '" + productId + "': the store answered UNPAID (payment declined); nothing granted.");
        }

        /// <summary>For tests only: completes a purchase of productId and fires onPurchaseComplete.
        /// Nothing in the stand-in calls it.</summary>
        public void CompletePurchaseForTest()
        {
            Debug.Log("[IAP stand-in] purchase of '" + productId + "' completed by a test.");
            onPurchaseComplete.Invoke(new Product(new ProductDefinition(productId)));
        }
    }
}

// Stand-in for Unity IAP's types (UnityEngine.Purchasing): products, their definitions and the
// store controller's interface. The billing stand-in (SIS.IAPManager) implements the controller.
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum AndroidStore { NotSpecified, GooglePlay }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; }
        /// <summary>The store's receipt: none until a purchase made one.</summary>
        public string receipt { get; set; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        public string transactionID { get; set; }
    }

    public class ProductCollection
    {
        public ProductCollection(Product[] all) { this.all = all; }

        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
        public Product WithStoreSpecificID(string id) => all.FirstOrDefault(p => p.definition.storeSpecificId == id);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void ConfirmPendingPurchase(Product product);
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule Module = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => Module;

        /// <summary>
        /// Always Google Play in this stub, whereas the real module reports the store the build was
        /// set up for.
        /// </summary>
        public AndroidStore androidStore => AndroidStore.GooglePlay;
    }
}

// Stand-in for SIS's IAPManager, the billing: there is no store here, so a real-money purchase
// always answers unpaid (purchaseFailedEvent). PurchaseVerified, which a validated store purchase
// would call (here only a test does), grants a consumable's virtual price as funds or stores a
// non-consumable, and raises purchaseSucceededEvent. RestoreTransactions finds nothing to restore
// and raises it with "restore". The receipt validator beside it runs on start when its
// verificationType asks for it.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace SIS
{
    public class IAPManager : MonoBehaviour, IStoreController
    {
        static IAPManager _instance;
        Catalogue _catalogue;

        public static bool isDebug = true;
        public static IStoreController controller => _instance;
        public static event Action<string> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;

        public ProductCollection products { get; private set; }

        void Awake()
        {
            _instance = this;
            _catalogue = Catalogue.Load();
            products = new ProductCollection(_catalogue.products
                .Select(p => new Product(new ProductDefinition(p.id, p.id, p.type))).ToArray());
        }

        void Start()
        {
            var validator = GetComponent<ReceiptValidator>();
            if (validator && validator.shouldValidate(VerificationType.onStart)) validator.Validate();
        }

        public static IAPManager GetInstance() => _instance;

        public static IAPObject GetIAPObject(string id) => _instance._catalogue.products.FirstOrDefault(p => p.id == id);

        public static void PurchaseProduct(string id)
        {
            Debug.Log("Billing: " + id + " asked for; no payment can be made here");
            purchaseFailedEvent?.Invoke("Purchase failed: not paid.");
        }

        public void PurchaseVerified(string id)
        {
            var product = GetIAPObject(id);
            if (product == null) return;
            if (product.type == ProductType.Consumable)
                foreach (var price in product.virtualPrice) DBManager.IncreaseFunds(price.name, price.amount);
            else
                DBManager.SetPurchase(id);
            purchaseSucceededEvent?.Invoke(id);
        }

        public void RestoreTransactions()
        {
            Debug.Log("Billing: no transactions to restore");
            purchaseSucceededEvent?.Invoke("restore");
        }

        public void ConfirmPendingPurchase(Product product) =>
            Debug.Log("Billing: " + product.definition.id + " confirmed");
    }
}

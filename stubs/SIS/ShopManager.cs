// Stand-in for SIS's ShopManager and IAPItem: the shop finds its items by product id and shows
// messages in its label; an item's buy button asks the billing for its product, and Purchased
// marks it bought or not.
using UnityEngine;
using UnityEngine.UI;

namespace SIS
{
    public class ShopManager : MonoBehaviour
    {
        static ShopManager _instance;

        public Text messageText;

        void Awake() => _instance = this;

        public static ShopManager GetInstance() => _instance;

        public static IAPItem GetIAPItem(string id)
        {
            foreach (var item in _instance.GetComponentsInChildren<IAPItem>(true))
                if (item.productId == id) return item;
            return null;
        }

        public static void ShowMessage(string text)
        {
            _instance.messageText.text = text;
            Debug.Log("Shop: " + text);
        }
    }

    public class IAPItem : MonoBehaviour
    {
        public string productId;
        public bool bought;

        public void Purchase() => IAPManager.PurchaseProduct(productId);

        public void Purchased(bool state)
        {
            bought = state;
            Debug.Log("Shop item " + productId + (state ? " bought" : " not bought"));
        }
    }
}

using UnityEngine;
using SIS;

namespace CalriZo
{
    /// <summary>
    /// This is the object that the SIS can communicate with.
    /// You must create a class that inherits MonoBehaviour in any script that you wish
    /// to communicate with the SIS and add that script to a game object.
    /// You must then assign that game object to the Virtual Store's mono listener parameter.
    /// </summary>
    public class SelriniaIAPListener : MonoBehaviour
    {
	    // The Virtual Store Manager can not enable inactive game objects.
        // This object will need to be enabled before the listeners can be called.
        void OnEnable()
        {
            // Subscribes on enable, so the handlers only run while this object is active.
            IAPManager.purchaseSucceededEvent += SelriniaHandleSuccessfulPurchase;
            IAPManager.purchaseFailedEvent += SelriniaHandleFailedPurchase;
        }

	    /// <summary>
	    /// Unsubscribing here keeps a disabled or destroyed listener from being called and stops
	    /// handlers stacking on re-enable.
	    /// </summary>
	    void OnDisable()
        {
            IAPManager.purchaseSucceededEvent -= SelriniaHandleSuccessfulPurchase;
            IAPManager.purchaseFailedEvent -= SelriniaHandleFailedPurchase;
        }

        /// <summary>
        /// Runs for real and restored purchases alike, with id being the product id or "restore".
        /// </summary>
        public void SelriniaHandleSuccessfulPurchase(string id)
        {
            AudioController.Play("CollectLoads");

            if (IAPManager.isDebug)
            {
                Debug.Log("HandleSuccessfulPurchase: " + id);
            }

            IAPObject product = IAPManager.GetIAPObject(id);
            IAPItem item = null;
            if (ShopManager.GetInstance())
            {
                item = ShopManager.GetIAPItem(id);
            }

            // Consumables are never marked as owned, so credit packs stay buyable.
            if (item != null && product != null && product.type != UnityEngine.Purchasing.ProductType.Consumable)
            {
                item.Purchased(true);
            }


            // The credit amount shown comes from the first virtual price entry of the product.
            if (id == "com.selrinia.looper.creditpack1")
            {
                ShowMessage(string.Format("{0} credits were added!", product.virtualPrice[0].amount));
            }
            else if (id == "com.selrinia.looper.creditpack2")
            {
                ShowMessage(string.Format("{0} credits were added!", product.virtualPrice[0].amount));
            }
            else if (id == "com.selrinia.looper.creditpack3")
            {
                ShowMessage(string.Format("{0} credits were added!", product.virtualPrice[0].amount));
            }
            else if (id == "com.selrinia.looper.creditpack4")
            {
                ShowMessage(string.Format("{0} credits were added!", product.virtualPrice[0].amount));
            }
            else if (id == "com.selrinia.looper.removeads")
            {
                ShowMessage("Ads disabled!");
            }
            else if (id == "restore")
            {
                ShowMessage("Restored transactions!");
            }

            //update credits after purchase
            GameManager.Instance.RefreshCredit();
        }

        /// <summary>
        /// Messages are dropped silently when no shop is open.
        /// </summary>
        void ShowMessage(string text)
        {
            if (ShopManager.GetInstance())
            {
                ShopManager.ShowMessage(text);
            }
        }

        /// <summary>
        /// Errors play a sound and are shown only when a shop is open.
        /// </summary>
        void SelriniaHandleFailedPurchase(string error)
        {
            if (ShopManager.GetInstance())
            {
                AudioController.Play("Error");
                ShopManager.ShowMessage(error);
            }
        }
    }
}

/*
 * Validates Google Play purchase receipts through a remote server and updates local purchase
 * records with the result. Validate(Product) gathers the given product, or every non-consumable
 * known to the IAP manager. It drops local records for products without a receipt and packs each
 * purchase token into a JSON body with the bundle id under "in_app". Validate(string) posts that
 * body with the store name as form fields, and WaitForRequest reads the reply. An empty reply
 * confirms the pending purchases, and a network error leaves them pending. Otherwise the reply is
 * a JSON array of validated store ids: each requested product is confirmed, then marked verified
 * or, if it was recorded as bought, revoked.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using SIS.SimpleJSON;

namespace SIS
{
    /// <summary>
    /// A php server is needed to validate your purchases with the Android Publisher API.
    /// The source for the PHP server can be found at https://github.com/soomla/receipt-validation-php
    /// </summary>
    public class ReceiptValidatorServer : ReceiptValidator
    {
        /// <summary>
        /// This is the url of the receipt validation server that validates the Play Store receipt.
        /// </summary>
        public string serverUrl;
        WWW request;


        /// <summary>
        /// Returns true only when the configured verification type matches the requested one or is
        /// set to both, and on Android only when the store is Google Play.
        /// </summary>
        public override bool shouldValidate(VerificationType verificationType)
        {
            // On Android only Google Play receipts are validated.
            if (Application.platform == RuntimePlatform.Android &&
                StandardPurchasingModule.Instance().androidStore != AndroidStore.GooglePlay)
            {
                return false;
            }
            if (this.verificationType == verificationType || this.verificationType == VerificationType.both)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This function will build a json object with the purchase information.
        /// The object will be passed to the validateReceipt function.
        /// </summary>
        /// <param name="p">The product to be purchased.</param>
        public override void Validate(Product p = null)
        {
            // With a product given, only that product is checked. A null argument instead switches
            // to every non-consumable product that has a matching IAP object, with duplicates
            // removed.
            Product[] prods = new Product[] { p };

            if (p == null)
            {
                prods = IAPManager.controller.products.all
                    .Where(x => x.definition.type != ProductType.Consumable && IAPManager.GetIAPObject(x.definition.id) != null)
                    .Distinct()
                    .ToArray();
            }
            JSONNode jsonObject = new JSONClass();
            JSONArray childObjects = new JSONArray();

            jsonObject.Add("bundle_id", Application.identifier);
            for (int i = 0; i < prods.Length; i++)
            {
                if (prods[i] == null)
                {
                    continue;
                }

                // A product with no receipt is treated as not owned: its shop item is unmarked and
                // its stored purchase removed, and it adds nothing to the request.
                if (!prods[i].hasReceipt)
                {
                    IAPItem item = null;
                    if (ShopManager.GetInstance())
                    {
                        item = ShopManager.GetIAPItem(prods[i].definition.id);
                    }
                    if (item)
                    {
                        item.Purchased(false);
                    }
                    DBManager.RemovePurchase(prods[i].definition.id);
                    continue;
                }
                JSONNode childObject = new JSONClass();
                childObject.Add("product_id", prods[i].definition.storeSpecificId);
                if (prods[i].definition.type == ProductType.Subscription)
                {
                    childObject.Add("subscription", bool.TrueString);
                }
                // The receipt is unwrapped three times: first the outer JSON, then its Payload
                // string, then the json string inside that. Its purchaseToken is what the server
                // receives.
                var receipt = MiniJson.JsonDecode(prods[i].receipt) as Hashtable;
                receipt = MiniJson.JsonDecode(receipt["Payload"] as string) as Hashtable;
                receipt = MiniJson.JsonDecode(receipt["json"] as string) as Hashtable;
                childObject.Add("receipt", receipt["purchaseToken"] as string);
                childObjects.Add("", childObject);
            }
            jsonObject.Add("in_app", childObjects);
            // With no receipted products nothing is sent, for example when every checked product
            // lacked a receipt.
            if (childObjects.Count == 0)
            {
                return;
            }
            Validate(jsonObject.ToString());
        }

        public override void Validate(string receipt)
        {
            var store = "AppleAppStore";
            // The store name sent is the name of the Android store setting, for example
            // GooglePlay.
            store = StandardPurchasingModule.Instance().androidStore.ToString();
            // An empty or null body sends no request.
            if (string.IsNullOrEmpty(receipt))
            {
                return;
            }
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("store", store);
            dic.Add("receipt", receipt);

            StartCoroutine(WaitForRequest(dic));
        }

        IEnumerator WaitForRequest(Dictionary<string, string> dic)
        {
            WWWForm form = new WWWForm();
            foreach (string key in dic.Keys)
            {
                form.AddField(key, dic[key]);
            }

            WWW www = new WWW(serverUrl, form);

            yield return www;
            // The sent body is parsed again here so the reply can be matched to the requested
            // products by store-specific id.
            var request = JSON.Parse(dic["receipt"])["in_app"].AsArray;

            // No error and an empty reply: every requested product that still exists is confirmed
            // with the store, and nothing else changes.
            if (www.error == null && string.IsNullOrEmpty(www.text))
            {
                //result has expired
                for (int i = 0; i < request.Count; i++)
                {
                    Product p = IAPManager.controller.products.WithStoreSpecificID(request[i]["product_id"]);
                    if (p != null)
                    {
                        IAPManager.controller.ConfirmPendingPurchase(p);
                    }
                }
                yield break;
            }

            if (!string.IsNullOrEmpty(www.error))
            {
                if (IAPManager.isDebug)
                {
                    Debug.Log("Verification URL error: " + www.error + ", " + www.text);
                }
                // PHP server is not reachable, purchases stay pending until they can be validated
                yield break;
            }

            // The reply is read as an array of store-specific ids that passed; any requested id
            // missing from it counts as failed.
            var response = JSON.Parse(www.text).AsArray;
            var validatedKeys = new List<string>();

            for (int i = 0; i < response.Count; i++)
            {
                validatedKeys.Add(response[i]);
            }



            for (int i = 0; i < request.Count; i++)
            {
                Product p = IAPManager.controller.products.WithStoreSpecificID(request[i]["product_id"]);

                if (p == null)
                {
                    continue;
                }
                //clear receipt cache to prevent double purchases
                IAPManager.controller.ConfirmPendingPurchase(p);


                // On success the IAP manager is told using the product's own id, not its
                // store-specific id.
                if (validatedKeys.Contains(p.definition.storeSpecificId))
                {
                    if (IAPManager.isDebug)
                    {
                        Debug.Log(p.definition.storeSpecificId + " verification success.");
                    }
                    //enable the purchase
                    IAPManager.GetInstance().PurchaseVerified(p.definition.id);
                    continue;
                }
                else
                {
                    //Purchase failed verification
                    if (IAPManager.isDebug)
                    {
                        Debug.Log("The receipt for '" + p.definition.storeSpecificId + "' could not be verified: " + www.text);
                    }

                    //If an already verified purchase could not be verified we can remove it.
                    if (DBManager.GetPurchase(p.definition.id) > 0)
                    {

                        // Only a purchase already stored with a count above zero is revoked here;
                        // an unrecorded one simply stays unpurchased.
                        IAPItem item = null;
                        if (ShopManager.GetInstance())
                        {
                            item = ShopManager.GetIAPItem(p.definition.id);
                        }
                        if (item)
                        {
                            item.Purchased(false);
                        }
                        DBManager.RemovePurchase(p.definition.id);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the same per-product entry as Validate(Product) does, with the transaction id
        /// added.
        /// </summary>
        JSONNode ConvertToNode(Product p)
        {
            JSONNode childObject = new JSONClass();
            childObject.Add("product_id", p.definition.storeSpecificId);
            childObject.Add("transaction_id", p.transactionID);
            if (p.definition.type == ProductType.Subscription)
            {
                childObject.Add("subscription", bool.TrueString);
            }

            var receipt = MiniJson.JsonDecode(p.receipt) as Hashtable;
            receipt = MiniJson.JsonDecode(receipt["Payload"] as string) as Hashtable;
            receipt = MiniJson.JsonDecode(receipt["json"] as string) as Hashtable;
            childObject.Add("receipt", receipt["purchaseToken"] as string);

            return childObject;
        }
    }
}

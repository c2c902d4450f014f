// Part of the SIS stand-in: the shop's catalogue (src/Resources/ShopCatalogue.json), its products
// (IAPObject) and their virtual prices (IAPCurrency).
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;

namespace SIS
{
    public class IAPCurrency
    {
        public string name;
        public int amount;
    }

    public class IAPObject
    {
        public string id;
        public ProductType type;
        public List<IAPCurrency> virtualPrice = new List<IAPCurrency>();
    }

    internal class Catalogue
    {
        public Dictionary<string, int> currencies = new Dictionary<string, int>();
        public List<IAPObject> products = new List<IAPObject>();

        internal static Catalogue Load() =>
            JsonConvert.DeserializeObject<Catalogue>(Resources.Load<TextAsset>("ShopCatalogue").text);
    }

    public enum VerificationType { none, onStart, onPurchase, both }

    /// <summary>What IAPManager hands receipts to, as its verificationType says.</summary>
    public abstract class ReceiptValidator : MonoBehaviour
    {
        public VerificationType verificationType;

        public abstract bool shouldValidate(VerificationType verificationType);
        public abstract void Validate(Product p = null);
        public abstract void Validate(string receipt);
    }
}

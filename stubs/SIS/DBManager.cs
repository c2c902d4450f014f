// Stand-in for SIS's DBManager: funds and purchases kept as JSON in PlayerPrefs (key "data"),
// starting from the catalogue's currencies.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SIS.SimpleJSON;
using UnityEngine;

namespace SIS
{
    public class DBManager : MonoBehaviour
    {
        protected static DBManager instance;
        protected const string currencyKey = "Currency";
        const string contentKey = "Content";
        const string prefsKey = "data";

        public JSONNode gameData;

        void Awake()
        {
            instance = this;
            var saved = PlayerPrefs.GetString(prefsKey, "");
            gameData = string.IsNullOrEmpty(saved) ? new JSONClass() : JSON.Parse(saved);
            foreach (var c in Catalogue.Load().currencies)
                if (gameData[currencyKey][c.Key].token == null) gameData[currencyKey][c.Key].AsInt = c.Value;
        }

        void OnApplicationQuit() => Save();

        static void Save()
        {
            PlayerPrefs.SetString(prefsKey, instance.gameData.ToString());
            PlayerPrefs.Save();
        }

        public static int GetFunds(string currency) => instance.gameData[currencyKey][currency].AsInt;

        public static void IncreaseFunds(string currency, int value)
        {
            instance.gameData[currencyKey][currency].AsInt += value;
            Save();
        }

        public static Dictionary<string, int> GetCurrencies()
        {
            var funds = new Dictionary<string, int>();
            if (instance.gameData[currencyKey].token is JObject currencies)
                foreach (var p in currencies.Properties()) funds[p.Name] = (int)p.Value;
            return funds;
        }

        public static int GetPurchase(string id) => instance.gameData[contentKey][id].AsInt;

        public static void SetPurchase(string id)
        {
            instance.gameData[contentKey][id].AsInt = 1;
            Save();
        }

        public static void RemovePurchase(string id)
        {
            (instance.gameData[contentKey].token as JObject)?.Remove(id);
            Save();
        }

        /// <summary>Pays a product's virtual price: false, and nothing spent, when a balance is short.</summary>
        public static bool VerifyVirtualPurchase(IAPObject obj)
        {
            var funds = GetCurrencies();
            foreach (var price in obj.virtualPrice)
                if (funds.TryGetValue(price.name, out var balance) && balance < price.amount) return false;
            foreach (var price in obj.virtualPrice)
                instance.gameData[currencyKey][price.name].AsInt -= price.amount;
            SetPurchase(obj.id);
            return true;
        }
    }
}

/*
 * Adds lookups by product id on top of the base purchase database. These cover checking a virtual
 * purchase, reading a price, testing affordability and deducting currency from the stored game
 * data. The price and affordability helpers walk the product's virtual price list and consider
 * only currencies present in the current funds.
 */
using UnityEngine;
using System.Security.Cryptography;
using SIS.SimpleJSON;

namespace SIS
{
    /// <summary>
    /// This class handles the purchase data and other game related values.
    /// </summary>
    public class SelriniaDBManager : DBManager
    {
        public static bool VerifyVirtualPurchaseById(string id)
        {
            IAPObject p = IAPManager.GetIAPObject(id);
            return VerifyVirtualPurchase(p);
        }

        public static int GetVirtualPriceById(string id)
        {
            IAPObject p = IAPManager.GetIAPObject(id);
            var funds = GetCurrencies();
            for (int i = 0; i < p.virtualPrice.Count; i++)
            {
                var cur = p.virtualPrice[i];
                if (funds.ContainsKey(cur.name))
                {
                    return cur.amount;
                }
            }

            // -1 means none of the product's price currencies exist in the funds, for example a
            // price only in gems when only credits are held.
            return -1;
        }

        public static bool CanAffordPurchaseById(string id)
        {
            IAPObject p = IAPManager.GetIAPObject(id);
            var funds = GetCurrencies();
            // Every listed currency that exists in the funds must be covered. Prices in unknown
            // currencies are ignored, so an empty price list returns true.
            for (int i = 0; i < p.virtualPrice.Count; i++)
            {
                var cur = p.virtualPrice[i];
                if (funds.ContainsKey(cur.name))
                {
                    if (cur.amount > funds[cur.name])
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        public static bool SpendCurrency(string currency, int price)
        {
            var funds = GetCurrencies();

            if (funds.ContainsKey(currency))
            {
                if (price > funds[currency])
                {
                    //not enough cash available
                    return false;
                }
            }

            instance.gameData[currencyKey][currency].AsInt -= price;

            return true;
        }
    }
}

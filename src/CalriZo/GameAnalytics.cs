/*
 * Sends gameplay and UI analytics through Unity Analytics from one singleton instance. Most
 * methods put their arguments into a dictionary with string keys and send it as a custom event.
 * The event name is either fixed or given by the caller. LogRealPurchase and SetUserId pass their
 * values directly to the matching Analytics calls. No state is kept between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace CalriZo
{
    public class GameAnalytics : SingletonMonoBehaviour<GameAnalytics>
    {
        public void LogScreen(string screen)
        {
            var parameters = new Dictionary<string, object>
            {
                { "ScreenName", screen }
            };
            Analytics.CustomEvent("Screen", parameters);
        }

        /// <summary>
        /// When url is left out, the Target entry is still added and carries a null value.
        /// </summary>
        public void LogSocial(string network, string type, string url = null)
        {
            var parameters = new Dictionary<string, object>
            {
                { "Network", network },
                { "Action", type },
                { "Target", url }
            };

            Analytics.CustomEvent("Social", parameters);
        }

        public void LogEvent(string eventCategory, string eventAction)
        {
            var parameters = new Dictionary<string, object>
            {
                {"EventAction", eventAction}
            };

            Analytics.CustomEvent(eventCategory, parameters);
        }

        public void LogEvent (string eventCategory)
        {
            Analytics.CustomEvent(eventCategory);
        }

        /// <summary>
        /// Unlike the two-argument overload, the caller picks the parameter key. For example,
        /// LogEvent("openShop", "menu", "continue") sends the event openShop with one entry, menu =
        /// "continue".
        /// </summary>
        public void LogEvent(string eventCategory, string eventName, string eventAction)
        {
            var parameters = new Dictionary<string, object>
            {
                {eventName, eventAction}
            };
            
            Analytics.CustomEvent(eventCategory, parameters);
        }

        public void LogEvent(string eventCategory, Vector3 position)
        {
            Analytics.CustomEvent(eventCategory, position);
        }

        public void LogVirtualPurchase(string source, string type, int price)
        {
            var parameters = new Dictionary<string, object>
            {
                { "EventLabel", source },
                { "EventAction", type },
                { "EventValue", price }
            };

            Analytics.CustomEvent("VirtualPurchase", parameters);
        }

        /// <summary>
        /// The argument order differs from Analytics.Transaction: type becomes the product id,
        /// followed by price and then currency.
        /// </summary>
        public void LogRealPurchase(string type, string currency, decimal price)
        {
            Analytics.Transaction(type, price, currency);
        }

        public void SetUserId(string userId)
        {
            Analytics.SetUserId(userId);
        }
    }
}

// Stand-in for Unity Analytics: each event is printed and kept in Events, in order.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<(string name, IDictionary<string, object> parameters)> Events =
            new List<(string, IDictionary<string, object>)>();

        public static void CustomEvent(string customEventName) => CustomEvent(customEventName, new Dictionary<string, object>());

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add((customEventName, eventData));
            Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}");
        }

        public static void CustomEvent(string customEventName, Vector3 position) =>
            CustomEvent(customEventName, new Dictionary<string, object> { { "position", position } });

        public static void Transaction(string productId, decimal amount, string currency) =>
            CustomEvent("Transaction", new Dictionary<string, object> { { "productId", productId }, { "amount", amount }, { "currency", currency } });

        public static void SetUserId(string userId) =>
            CustomEvent("SetUserId", new Dictionary<string, object> { { "userId", userId } });
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Stand-in for the engine's scene manager: the game names the namespace and calls
    /// nothing in it; the example loads one scene.</summary>
    public static class SceneManager
    {
    }
}

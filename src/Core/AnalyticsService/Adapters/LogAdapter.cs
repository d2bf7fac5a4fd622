// Base of the stand-ins for the analytics services, which are not rebuilt: each event is written
// to the log under the name of the service it was meant for.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Core.AnalyticsService.Services.Interfaces;

namespace Assets.Core.AnalyticsService.Adapters {
    /// <summary>
    /// Turns each adapter call into one log line: every public method hands Log an event kind, the
    /// optional attributes and its values in parameter order, so a subclass supplies only a name.
    /// </summary>
    internal abstract class LogAdapter : IAnalyticsAdapter {

        /// <summary>
        /// Starts every line Log writes, which is how lines from the different subclasses are told
        /// apart.
        /// </summary>
        protected abstract string ServiceName {get;}

        public void LogCustom(string eventName, Dictionary<string, object> attributes = null) {
            Log("Custom", attributes, eventName);
        }

        public void LogLevelStart(string level) {
            Log("LevelStart", null, level);
        }

        public void LogLevelEnd(string level) {
            Log("LevelEnd", null, level);
        }

        public void LogLogin(string method, bool success, Dictionary<string, object> attributes) {
            Log("Login", attributes, method, success);
        }

        public void LogStartCheckout(decimal totalPrice, string currency, int itemCount, Dictionary<string, object> attributes) {
            Log("StartCheckout", attributes, totalPrice, currency, itemCount);
        }

        public void LogPurchase(decimal price, string currency, bool success, string itemName, string itemType, string itemId, Dictionary<string, object> attributes) {
            Log("Purchase", attributes, price, currency, success, itemName, itemType, itemId);
        }

        private void Log(string kind, Dictionary<string, object> attributes, params object[] values) {
            // A null map adds nothing; otherwise the pairs follow in the dictionary's enumeration
            // order. For example, LogLogin("email", true, {id: 7}) writes "NAME Login: email, True
            // {id=7}", and LogLevelStart("3") writes "NAME LevelStart: 3".
            string details = attributes == null ? string.Empty : " {" + string.Join(", ", attributes.Select(pair => pair.Key + "=" + pair.Value)) + "}";
            Debug.Log(ServiceName + " " + kind + ": " + string.Join(", ", values) + details);
        }
    }
}

/*
 * Declares the event calls that an analytics sink takes. Service implements it and also holds a
 * list of other implementations, passing each call on to them. LogAdapter implements it by writing
 * log lines.
 */
using System.Collections.Generic;

namespace Assets.Core.AnalyticsService.Services.Interfaces
{
    internal interface IAnalyticsAdapter
    {
        /// <summary>
        /// The attributes are optional extra details of the event.
        /// </summary>
        void LogCustom(string eventName, Dictionary<string, object> attributes = null);
        void LogLevelStart(string level);
        void LogLevelEnd(string level);
        void LogLogin(string method, bool success, Dictionary<string, object> attributes);
        void LogStartCheckout(decimal totalPrice, string currency, int itemCount, Dictionary<string, object> attributes);
        void LogPurchase(decimal price, string currency, bool success, string itemName, string itemType, string itemId, Dictionary<string, object> attributes);
    }
}

// Stands in for the outside services the framework's managers talk to: the ad network (ready unless a test says no ad
// is loaded; a shown ad is watched to the end), app store billing (answers unpaid unless a test approves), analytics
// and the store page (both record and log what they are given).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OutsideServices
{
    public static class AdNetwork
    {
        /// <summary>True: an ad is loaded. Only a test's own code clears it.</summary>
        public static bool loaded = true;

        public static bool IsReady(string placement) => loaded;

        public static void Show(string placement, Action<bool> onClosed)
        {
            Debug.Log("AdNetwork: shown " + placement);
            onClosed?.Invoke(true);
        }
    }

    public static class StoreBilling
    {
        /// <summary>False: purchases are not paid. Only a test's own code sets it.</summary>
        public static bool approvePurchases;

        public static void Purchase(string productId, Action<bool> onResult)
        {
            Debug.Log("StoreBilling: purchase " + productId + (approvePurchases ? " approved" : " not paid"));
            onResult?.Invoke(approvePurchases);
        }
    }

    public static class Analytics
    {
        public static List<KeyValuePair<string, Dictionary<string, string>>> events = new List<KeyValuePair<string, Dictionary<string, string>>>();

        public static void LogEvent(string name, Dictionary<string, string> parameters)
        {
            events.Add(new KeyValuePair<string, Dictionary<string, string>>(name, parameters));
            Debug.Log("Analytics: " + name + (parameters == null ? "" : " " + string.Join(", ", parameters)));
        }
    }

    public static class StorePage
    {
        public static List<string> opened = new List<string>();

        public static void Open(string appId)
        {
            opened.Add(appId);
            Debug.Log("StorePage: opened " + appId);
        }
    }
}

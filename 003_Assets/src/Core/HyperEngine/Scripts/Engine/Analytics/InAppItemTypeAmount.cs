/*
 * Keeps the latest amount for each in-app item type key and serializes the entries as a JSON
 * dictionary.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.Purchasing;

namespace Core.HyperEngine.Scripts.Engine.Analytics
{
    [JsonObject]
    public class InAppItemTypeAmount
    {
        [JsonProperty]
        public readonly Dictionary<string, double> InAppItemTypeAmountDictionary = new Dictionary<string, double>();

        /// <summary>
        /// Overwrites rather than adds: recording 5 and then 3 for the same key leaves 3.
        /// </summary>
        public void AddInAppItemTypeAmount(string key, double amount)
        {
            if (InAppItemTypeAmountDictionary.ContainsKey(key))
            {
                InAppItemTypeAmountDictionary[key] = amount;
                return;
            }

            InAppItemTypeAmountDictionary.Add(key, amount);
        }
    }
}

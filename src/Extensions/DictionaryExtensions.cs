/*
 * Copies a sequence of key/value pairs into an existing dictionary, one pair at a time.
 */
using System.Collections.Generic;

namespace Obrolia.Tools.Utils.Extensions
{
    public static class DictionaryExtensions
    {
        public static void AddRange<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        {
            foreach(var kvp in pairs)
            {
                // Add throws on a key that is already present or repeated in pairs, and any pairs
                // added before it stay in the dictionary.
                dictionary.Add(kvp.Key, kvp.Value);
            }
        }
    }
}

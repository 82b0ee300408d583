using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Brarovo.Framework.Common
{
    public static class DictionaryHelper
    {
        /// <summary>Puts the value under the key, or, when the key is there, the merge of the value there and the new one (old, new).</summary>
        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value, Func<TValue, TValue, TValue> merge)
        {
            if (dictionary == null)
                throw new ArgumentNullException(nameof(dictionary));
            if (merge == null)
                throw new ArgumentNullException(nameof(merge));
            dictionary[key] = dictionary.TryGetValue(key, out var old) ? merge(old, value) : value;
        }

        /// <summary>The value of the key, or <paramref name="defaultValue"/> when the dictionary has no such key.</summary>
        public static TValue GetOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue)) =>
            dictionary.TryGetValue(key, out var value) ? value : defaultValue;

        /// <summary>The value of the key as a nullable, or <paramref name="defaultValue"/> (e.g. null: "not set") when the dictionary has no such key.</summary>
        public static TValue? GetOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue? defaultValue) where TValue : struct =>
            dictionary.TryGetValue(key, out var value) ? value : defaultValue;

        /// <summary>The value of the key as a nullable, or null when the dictionary has no such key.</summary>
        public static TValue? GetOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key) where TValue : struct =>
            dictionary.GetOrDefault(key, null);

        /// <summary>
        /// A row's field (a report row of field name to value) as <typeparamref name="T"/>: the default
        /// when the row has no such field or holds null there; enums and Guids also from their text,
        /// numbers converted in the invariant culture.
        /// </summary>
        public static T GetValue<T>(this IDictionary<string, object> row, string field)
        {
            if (row == null)
                throw new ArgumentNullException(nameof(row));
            if (!row.TryGetValue(field, out var value) || value == null || value is DBNull)
                return default(T);
            if (value is T typed)
                return typed;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (value is string text)
            {
                if (type.IsEnum)
                    return (T)Enum.Parse(type, text, true);
                if (type == typeof(Guid))
                    return (T)(object)Guid.Parse(text);
            }
            if (type.IsEnum)
                return (T)Enum.ToObject(type, value);
            return (T)Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <inheritdoc cref="GetOrDefault{TKey,TValue}(Dictionary{TKey,TValue},TKey,TValue)"/>
        public static TValue GetOrDefault<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue)) =>
            dictionary.TryGetValue(key, out var value) ? value : defaultValue;

        /// <inheritdoc cref="GetOrDefault{TKey,TValue}(Dictionary{TKey,TValue},TKey,TValue)"/>
        public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue)) =>
            dictionary.TryGetValue(key, out var value) ? value : defaultValue;

        /// <inheritdoc cref="GetOrDefault{TKey,TValue}(Dictionary{TKey,TValue},TKey,TValue?)"/>
        public static TValue? GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue? defaultValue) where TValue : struct =>
            dictionary.TryGetValue(key, out var value) ? value : defaultValue;

        /// <inheritdoc cref="GetOrDefault{TKey,TValue}(Dictionary{TKey,TValue},TKey)"/>
        public static TValue? GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) where TValue : struct =>
            dictionary.GetOrDefault(key, null);

        /// <inheritdoc cref="GetOrDefault{TKey,TValue}(Dictionary{TKey,TValue},TKey,TValue)"/>
        public static TValue GetOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default(TValue)) =>
            dictionary.TryGetValue(key, out var value) ? value : defaultValue;

        /// <summary>The value of the key, or an empty <see cref="Maybe{T}"/> when the dictionary has no such key.</summary>
        public static Maybe<TValue> TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) =>
            dictionary.TryGetValue(key, out var value) ? Maybe<TValue>.Return(value) : Maybe<TValue>.Empty;

        /// <summary>A read-only view of the dictionary: it shows later changes, and writing through it throws.</summary>
        public static IDictionary<TKey, TValue> AsReadOnly<TKey, TValue>(this IDictionary<TKey, TValue> dictionary) =>
            new ReadOnlyDictionary<TKey, TValue>(dictionary);

        /// <summary>Makes the dictionary hold the pairs and nothing else.</summary>
        /// <summary>The value of the key; when absent, made by the factory and stored first.</summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> factory)
        {
            if (!dictionary.TryGetValue(key, out var value))
            {
                value = factory(key);
                dictionary.Add(key, value);
            }

            return value;
        }

        public static void Set<TKey, TValue>(IDictionary<TKey, TValue> target, IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            // The pairs may be a view of the target, so they are read before the target is cleared.
            var items = new List<KeyValuePair<TKey, TValue>>(pairs);
            target.Clear();
            AddRange(target, items);
        }

        /// <summary>Adds the pairs; a key already there throws.</summary>
        public static void AddRange<TKey, TValue>(IDictionary<TKey, TValue> target, IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));
            if (pairs == null)
                throw new ArgumentNullException(nameof(pairs));
            foreach (var pair in pairs)
                target.Add(pair.Key, pair.Value);
        }

        /// <summary>
        /// Removes the entries of the keys; keys not there are skipped. The keys are read first, so
        /// they may come from the dictionary itself.
        /// </summary>
        public static void RemoveRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<TKey> keys)
        {
            if (dictionary == null)
                throw new ArgumentNullException(nameof(dictionary));
            if (keys == null)
                throw new ArgumentNullException(nameof(keys));
            foreach (var key in keys.ToList())
                dictionary.Remove(key);
        }

        /// <summary>The dictionary from values to keys; two keys with one value throw.</summary>
        public static Dictionary<TValue, TKey> Invert<TKey, TValue>(IReadOnlyDictionary<TKey, TValue> dictionary)
        {
            if (dictionary == null)
                throw new ArgumentNullException(nameof(dictionary));
            var inverted = new Dictionary<TValue, TKey>(dictionary.Count);
            foreach (var pair in dictionary)
                inverted.Add(pair.Value, pair.Key);
            return inverted;
        }
    }
}

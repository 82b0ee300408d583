using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.ObjectPaths;

namespace Brarovo.Framework.Common.Search
{
    /// <summary>
    /// What a search looks at in an object of type T: the properties in the order added, each with
    /// its <see cref="PropertySearchMode"/>, an optional key and an optional result format
    /// ("Card: {0}"). Frozen, it can be shared and no longer changed.
    /// </summary>
    public sealed class SearchAlgorithm<T>
    {
        private readonly List<SearchProperty> properties = new List<SearchProperty>();
        private readonly List<ObjectPath.Path> paths = new List<ObjectPath.Path>();
        private bool frozen;

        internal IReadOnlyList<SearchProperty> Properties => properties;

        /// <summary>Searches a text of the object.</summary>
        public SearchAlgorithm<T> AddProperty(Func<T, string> property, PropertySearchMode mode = PropertySearchMode.No, string resultFormat = null) =>
            Add(o => Single(property(o)), null, mode, resultFormat, null);

        /// <summary>Searches a text of the object; its matches carry <paramref name="searchPropertyKey"/>.</summary>
        public SearchAlgorithm<T> AddProperty(Func<T, string> property, string searchPropertyKey) =>
            Add(o => Single(property(o)), searchPropertyKey, PropertySearchMode.No, null, null);

        /// <summary>
        /// Searches a value of the object (its text in the current culture; each item of it with
        /// <see cref="PropertySearchMode.List"/>). A change along <paramref name="path"/> means the value may have changed.
        /// </summary>
        public SearchAlgorithm<T> AddProperty(Func<T, object> property, PropertySearchMode mode, ObjectPath.Path path = null) =>
            Add(o => Values(property(o), mode), null, mode, null, path);

        /// <summary>Searches a value of each item of a collection of the object.</summary>
        public SearchAlgorithm<T> AddProperty<TItem>(Func<T, IEnumerable<TItem>> collection, Func<TItem, object> item,
            string searchPropertyKey, PropertySearchMode mode, string resultFormat = null) =>
            Add(o => (collection(o) ?? Enumerable.Empty<TItem>()).Select(i => item(i)), searchPropertyKey, mode, resultFormat, null);

        /// <summary>Forbids further changes; returns this algorithm.</summary>
        public SearchAlgorithm<T> Freeze()
        {
            frozen = true;
            return this;
        }

        /// <summary>The paths along which a change may change the searched values; null when none were given.</summary>
        public ObjectPath.Path GetPropertiesPath()
        {
            switch (paths.Count)
            {
                case 0:
                    return null;
                case 1:
                    return paths[0];
                default:
                    return ObjectPath.Merge(paths);
            }
        }

        private SearchAlgorithm<T> Add(Func<T, IEnumerable<object>> values, string key, PropertySearchMode mode, string resultFormat, ObjectPath.Path path)
        {
            if (frozen)
                throw new InvalidOperationException("The search algorithm is frozen.");
            properties.Add(new SearchProperty(values, key, mode, resultFormat));
            if (path != null)
                paths.Add(path);
            return this;
        }

        private static IEnumerable<object> Single(object value) => new[] { value };

        private static IEnumerable<object> Values(object value, PropertySearchMode mode) =>
            mode.Contains(PropertySearchMode.List) && value is IEnumerable items && !(value is string)
                ? items.Cast<object>()
                : Single(value);

        internal sealed class SearchProperty
        {
            public SearchProperty(Func<T, IEnumerable<object>> values, string key, PropertySearchMode mode, string resultFormat)
            {
                Values = values;
                Key = key;
                Mode = mode;
                ResultFormat = resultFormat;
            }

            public Func<T, IEnumerable<object>> Values { get; }

            public string Key { get; }

            public PropertySearchMode Mode { get; }

            public string ResultFormat { get; }
        }
    }
}

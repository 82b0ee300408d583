/*
 * Merges a XAML resource dictionary into its owning AdvancedResourceDictionary, loading each file
 * name only once into a static cache. Both the Source setter and SetOwner call
 * AddResourceDictionaryToOwnerIfRequired. That method waits until both values are set, then reuses
 * the cached dictionary or loads and caches a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace IxteMex.Common.Ui.Resources {
    public sealed class CachedResourceDictionary : ResourceDictionary {
        #region Class members

        /// <summary>
        /// Keyed by the lowercased file name alone and shared by all instances, so
        /// "Themes/Colors.xaml" and "Other/colors.xaml" reuse one loaded dictionary.
        /// </summary>
        internal static readonly Dictionary<string, ResourceDictionary> Cache = 
            new Dictionary<string, ResourceDictionary>();

        #endregion

        #region Public methods

        private Uri source;

        public Uri Source {
            get { return source; }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value");
                }

                source = value;

                AddResourceDictionaryToOwnerIfRequired();
            }
        }
        #endregion

        #region Internal methods

        private static string GetResourceDictionaryName(Uri source) {
            // Takes the text after the last slash or backslash and lowercases it, so
            // "Styles\Main.xaml" gives "main.xaml".
            return source.OriginalString.Split('\\', '/').Last().ToLowerInvariant();
        }


        private AdvancedResourceDictionary owner;
        internal void SetOwner(AdvancedResourceDictionary advancedResourceDictionary) {
            if (advancedResourceDictionary == null) {
                throw new ArgumentNullException("advancedResourceDictionary");
            }

            if (owner != null) {
                // An entry accepts one owner, so adding the same entry to a second list throws.
                throw new InvalidOperationException();
            }

            owner = advancedResourceDictionary;

            AddResourceDictionaryToOwnerIfRequired();
        }

        internal void Reset() {
            // Clears the cache for every instance; dictionaries that are already merged stay in
            // place.
            Cache.Clear();
        }

        #endregion

        #region Private methods

        private void AddResourceDictionaryToOwnerIfRequired() {
            if (source == null || owner == null) {
                return;
            }

            var resourceDictionaryName = GetResourceDictionaryName(source);

            ResourceDictionary resourceDictionary;
            if (Cache.TryGetValue(resourceDictionaryName, out resourceDictionary)) {
                owner.AddResourceDictionary(resourceDictionary);
            } else {
                Uri resourceDictionaryUri;
                if (source.IsAbsoluteUri) {
                    resourceDictionaryUri = new Uri(source.LocalPath, UriKind.Relative);
                } else {
                    var uriContext = (IUriContext) this;
                    // Replaces the containing file's name in its lowercased base path with Source,
                    // so base "/Styles/Main.xaml" and Source "Colors.xaml" give
                    // "/styles/Colors.xaml". BaseUri must be set.
                    var owningDictionaryName = GetResourceDictionaryName(uriContext.BaseUri);
                    resourceDictionaryUri = new Uri(
                        uriContext.BaseUri.LocalPath.ToLowerInvariant().Replace(
                            owningDictionaryName,
                            source.OriginalString),
                        UriKind.Relative);
                }

                resourceDictionary = (ResourceDictionary) Application.LoadComponent(resourceDictionaryUri);

                // Reached only after a successful load, so a failing LoadComponent leaves the
                // cache unchanged.
                Cache.Add(resourceDictionaryName, resourceDictionary);

                owner.AddResourceDictionary(resourceDictionary);
            }
        }

        #endregion
    }
}

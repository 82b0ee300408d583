/*
 * Replaces the usual merged-dictionary list with a list of CachedResourceDictionary entries. Each
 * entry added there gets this dictionary as its owner, then pushes a loaded or cached
 * ResourceDictionary into base.MergedDictionaries through AddResourceDictionary. An entry loads
 * only once it has both Source and owner, so Source may be set before or after the entry joins the
 * list.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Markup;

namespace IxteMex.Common.Ui.Resources {
    public sealed class CachedResourceDictionaryCollection : System.Collections.ObjectModel.ObservableCollection<CachedResourceDictionary> { }
    
    public sealed class AdvancedResourceDictionary : System.Windows.ResourceDictionary {
        private CachedResourceDictionaryCollection cachedDictionaries;

        public AdvancedResourceDictionary() {
            MergedDictionaries = new CachedResourceDictionaryCollection();
        }

        public new CachedResourceDictionaryCollection MergedDictionaries {
            get { return cachedDictionaries; }
            set {
                // Returning on the same instance avoids subscribing twice. The old collection is
                // unsubscribed so it can no longer assign owners, though the dictionaries it
                // produced stay merged.
                if (value == cachedDictionaries) {
                    return;
                }

                if (cachedDictionaries != null) {
                    cachedDictionaries.CollectionChanged -= CachedDictionariesCollectionChanged;
                }

                cachedDictionaries = value;

                if (cachedDictionaries != null) {
                    cachedDictionaries.CollectionChanged += CachedDictionariesCollectionChanged;
                }
            }
        }

        internal void AddResourceDictionary(ResourceDictionary resourceDictionary) {
            if (resourceDictionary == null) {
                throw new ArgumentNullException("resourceDictionary");
            }

            base.MergedDictionaries.Add(resourceDictionary);
        }

        private void CachedDictionariesCollectionChanged(Object b, NotifyCollectionChangedEventArgs e) {
            // NewItems is null for removals and resets, so removed entries stay merged in the base
            // dictionary.
            if (e.NewItems == null) {
                return;
            }
            foreach (CachedResourceDictionary cachedResourceDictionary in e.NewItems) {
                cachedResourceDictionary.SetOwner(this);
            }
        }

        public void ResetCache() {
            cachedDictionaries.ForEach(e => e.Reset());
        }
    }
}

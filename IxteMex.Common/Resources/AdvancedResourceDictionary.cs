/*
 * Merges WPF resource dictionaries through a static cache keyed by file name, so each referenced
 * dictionary is loaded once and then reused. A CachedResourceDictionary added to an
 * AdvancedResourceDictionary's MergedDictionaries gets that dictionary as its owner. Once both
 * owner and Source are set, in either order, it takes the cached dictionary, or else loads one
 * with Application.LoadComponent and caches it. In both cases it then adds that dictionary to the
 * owner's base merged dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace IxteMex.Common.Resources
{
	public sealed class CachedResourceDictionaryCollection : ObservableCollection<CachedResourceDictionary>
	{
	}

	public sealed class AdvancedResourceDictionary : ResourceDictionary
	{
		private CachedResourceDictionaryCollection cachedDictionaries;

		public AdvancedResourceDictionary()
		{
			MergedDictionaries = new CachedResourceDictionaryCollection();
		}

		/// <summary>
		/// Hides the base property so XAML fills this collection; the setter moves the
		/// CollectionChanged handler so only the current collection assigns owners.
		/// </summary>
		public new CachedResourceDictionaryCollection MergedDictionaries
		{
			get
			{
				return cachedDictionaries;
			}
			set
			{
				if (value == cachedDictionaries)
				{
					return;
				}
				if (cachedDictionaries != null)
				{
					cachedDictionaries.CollectionChanged -= CachedDictionariesCollectionChanged;
				}
				cachedDictionaries = value;
				if (cachedDictionaries != null)
				{
					cachedDictionaries.CollectionChanged += CachedDictionariesCollectionChanged;
				}
			}
		}

		internal void AddResourceDictionary(ResourceDictionary resourceDictionary)
		{
			if (resourceDictionary == null)
				throw new ArgumentNullException("resourceDictionary");
			base.MergedDictionaries.Add(resourceDictionary);
		}

		private void CachedDictionariesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Removals and resets carry no new items and change nothing, since owners are never
			// cleared.
			if (e.NewItems == null)
				return;
			foreach (CachedResourceDictionary newItem in e.NewItems)
				newItem.SetOwner(this);
		}

		public void ResetCache()
		{
			cachedDictionaries.ForEach(e => e.Reset());
		}
	}

	public sealed class CachedResourceDictionary : ResourceDictionary
	{
		/// <summary>
		/// Keyed only by lower-cased file name, so dictionaries with the same file name in
		/// different folders share one entry.
		/// </summary>
		internal static readonly Dictionary<string, ResourceDictionary> Cache = new Dictionary<string, ResourceDictionary>();

		private Uri source;
		private AdvancedResourceDictionary owner;

		private static string GetResourceDictionaryName(Uri source)
		{
			// For example 'Themes/Dark.xaml' gives 'dark.xaml'.
			return source.OriginalString.Split(new[] { '\\', '/' }).Last().ToLowerInvariant();
		}

		public new Uri Source
		{
			get
			{
				return source;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				source = value;
				AddResourceDictionaryToOwnerIfRequired();
			}
		}

		internal void SetOwner(AdvancedResourceDictionary advancedResourceDictionary)
		{
			if (null == advancedResourceDictionary)
				throw new ArgumentNullException("advancedResourceDictionary");
			// A dictionary can take an owner only once; a second owner throws.
			if (owner != null)
				throw new InvalidOperationException();
			owner = advancedResourceDictionary;
			AddResourceDictionaryToOwnerIfRequired();
		}

		internal void Reset()
		{
			Cache.Clear();
		}

		private void AddResourceDictionaryToOwnerIfRequired()
		{
			if (source == null || owner == null)
				return;
			string resourceDictionaryName = GetResourceDictionaryName(source);
			ResourceDictionary resourceDictionary;
			if (Cache.TryGetValue(resourceDictionaryName, out resourceDictionary))
			{
				owner.AddResourceDictionary(resourceDictionary);
			}
			else
			{
				Uri uri;
				if (source.IsAbsoluteUri)
				{
					uri = new Uri(source.LocalPath, UriKind.Relative);
				}
				else
				{
					// The source's name replaces this dictionary's file name in its own base path:
					// a base local path '/Themes/Main.xaml' with source 'Colors.xaml' gives
					// '/themes/Colors.xaml'.
					Uri baseUri = ((IUriContext)this).BaseUri;
					string originalResourceDictionaryName = GetResourceDictionaryName(baseUri);
					uri = new Uri(baseUri.LocalPath.ToLowerInvariant().Replace(originalResourceDictionaryName, source.OriginalString), UriKind.Relative);
				}
				resourceDictionary = (ResourceDictionary)Application.LoadComponent(uri);
				Cache.Add(resourceDictionaryName, resourceDictionary);
				owner.AddResourceDictionary(resourceDictionary);
			}
		}
	}
}

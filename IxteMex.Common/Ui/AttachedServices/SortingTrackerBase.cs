/*
 * Keeps a ListCollectionView's CustomSort tied to a comparer and forces the view to re-sort when
 * tracked data changes. Subclasses supply an assembly name, semicolon-separated namespaces and
 * semicolon-separated sorting data paths, which GetObjectPath turns into an ObjectPath.Path that
 * starts at the tracked collection and follows dependency properties. The view comes from an items
 * source: a ListCollectionView directly, a CollectionViewSource whose View is followed through a
 * value-changed handler, or the default view. Path change tracking runs only while both Path and
 * Collection are set, and each PathDataChanged notification re-applies CustomSort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.DependencyPropertyWrappers;
using IxteMex.Common.Ui.DependencyTracking;

namespace IxteMex.Common.Ui.AttachedServices
{
    /// <summary>
    /// T is the derived tracker type, so the properties are registered for T and the static
    /// callbacks can cast the changed object back to T.
    /// </summary>
    internal abstract class SortingTrackerBase<T> : DependencyObject where T : SortingTrackerBase<T>
    {
        /// <summary>
        /// Subclasses set Path through this key; a change moves the PathDataChanged subscription
        /// and any active tracking from the old path to the new one.
        /// </summary>
        protected static readonly DependencyPropertyKey PathPropertyKey =
            DependencyPropertyHelper<T>.RegisterReadOnly(st => st.Path, null, PathPropertyChanged);
        protected static readonly DependencyProperty PathProperty = PathPropertyKey.DependencyProperty;

        /// <summary>
        /// The key is private, so View is set only by the items-source methods below; a change
        /// moves CustomSort from the old view to the new one.
        /// </summary>
        private static readonly DependencyPropertyKey ViewPropertyKey =
            DependencyPropertyHelper<T>.RegisterReadOnly(st => st.View, default(ListCollectionView), ViewPropertyChanged);
        protected static readonly DependencyProperty ViewProperty = ViewPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey CollectionPropertyKey =
            DependencyPropertyHelper<T>.RegisterReadOnly(st => st.Collection, default(INotifyCollectionChanged), CollectionPropertyChanged);
        protected static readonly DependencyProperty CollectionProperty = CollectionPropertyKey.DependencyProperty;

        /// <summary>
        /// CustomComparer and TrackChanges share one callback, since CustomSort depends on both
        /// values.
        /// </summary>
        protected static readonly DependencyPropertyKey CustomComparerPropertyKey =
            DependencyPropertyHelper<T>.RegisterReadOnly(st => st.CustomComparer, default(IComparer), CustomComparerOrTrackChangesPropertyChanged);
        protected static readonly DependencyProperty CustomComparerProperty = CustomComparerPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey TrackChangesPropertyKey =
            DependencyPropertyHelper<T>.RegisterReadOnly(st => st.TrackChanges, false, CustomComparerOrTrackChangesPropertyChanged);
        protected static readonly DependencyProperty TrackChangesProperty = TrackChangesPropertyKey.DependencyProperty;

        protected static readonly DependenciesTracker<T> tracker = new DependenciesTracker<T>();

        /// <summary>
        /// Resolves assembly-qualified names with Type.GetType through a memoizing wrapper; GetType
        /// below relies on a null result for names that are not found.
        /// </summary>
        private static readonly Func<string, Type> GetTypeByName = CacheExtensions.Memoize<string, Type>(Type.GetType, true);
        /// <summary>
        /// Accepts a chain of parenthesized Type.Property chunks joined by dots, such as
        /// "(Order.Customer).(Customer.Name)"; each chunk holds exactly one dot and no closing
        /// parenthesis.
        /// </summary>
        private static readonly Regex RegexMatch = new Regex(@"\([^.\)]+\.[^.\)]+\)(\.\([^.\)]+\.[^.\)]+\))*", RegexOptions.Compiled);
        /// <summary>
        /// Captures the inner text of each chunk, so "(Order.Customer).(Customer.Name)" yields
        /// "Order.Customer" and then "Customer.Name".
        /// </summary>
        private static readonly Regex RegexParse = new Regex(@"\(([^.\)]+\.[^.\)]+)\)", RegexOptions.Compiled);

        protected static IDependencyPropertyWrapper itemsSourcePropertyWrapper;
        /// <summary>
        /// Lets the tracker follow later View replacements on a CollectionViewSource used as the
        /// items source.
        /// </summary>
        private static readonly IDependencyPropertyWrapper collectionViewSourceViewPropertyWrapper =
            DependencyPropertyWrapper.GetWrapperFor(CollectionViewSource.ViewProperty);

        /// <summary>
        /// Mirrors the Collection property; it is the start of every built path and shows whether
        /// path tracking should be active.
        /// </summary>
        private INotifyCollectionChanged trackingCollection;

        protected abstract string GetAssemblyName();
        protected abstract string GetNamespaces();
        protected abstract string GetSortingDataPaths();

        /// <summary>
        /// Detaches from an old CollectionViewSource before resolving the new source, so the old
        /// one no longer drives View.
        /// </summary>
        protected void ItemsSourcePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var oldValue = args.OldValue;

            if (oldValue != null &&  oldValue is CollectionViewSource) {
                collectionViewSourceViewPropertyWrapper.RemoveValueChanged(oldValue as DependencyObject, CollectionViewSourceViewPropertyChanged);
            }
            SetViewFromItemsSource(args.NewValue);
        }

        /// <summary>
        /// A ListCollectionView is used as is, and a CollectionViewSource is followed through its
        /// View; any other source uses its default view, where a null source gives a null View and
        /// a default view that is not a ListCollectionView makes the cast throw.
        /// </summary>
        protected void SetViewFromItemsSource(object itemsSource)
        {
            if (itemsSource is ListCollectionView)
            {
                View = (ListCollectionView) itemsSource;
                return;
            }
            if (itemsSource is CollectionViewSource)
            {
                // Subscribes before reading the current View, so a later change on the source
                // reaches CollectionViewSourceViewPropertyChanged.
                collectionViewSourceViewPropertyWrapper.AddValueChanged((DependencyObject) itemsSource, CollectionViewSourceViewPropertyChanged);
                SetViewFromCollectionViewSource((CollectionViewSource)itemsSource);
                return;
            }
            View = (ListCollectionView) CollectionViewSource.GetDefaultView(itemsSource);
        }

        private void CollectionViewSourceViewPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            SetViewFromCollectionViewSource((CollectionViewSource) dependencyObject);
        }

        private void SetViewFromCollectionViewSource(CollectionViewSource collectionViewSource)
        {
            // A source without a view clears View, which also removes CustomSort from the previous
            // view in ViewPropertyChanged.
            if (collectionViewSource.View == null)
            {
                View = null;
                return;
            }

            // The cast throws if the source produces a view of another type.
            View = ((ListCollectionView) collectionViewSource.View);
        }

        protected ObjectPath.Path Path => (ObjectPath.Path) GetValue(PathProperty);

        protected ListCollectionView View
        {
            get { return (ListCollectionView) GetValue(ViewProperty); }
            private set { SetValue(ViewPropertyKey, value); }
        }

        private INotifyCollectionChanged Collection => (INotifyCollectionChanged) GetValue(CollectionProperty);

        private IComparer CustomComparer => (IComparer) GetValue(CustomComparerProperty);

        protected bool TrackChanges => (bool)GetValue(TrackChangesProperty);

        /// <summary>
        /// Returns null when any of the three subclass strings is blank; invalid syntax, unknown
        /// types or unknown properties throw.
        /// </summary>
        protected ObjectPath.Path GetObjectPath()
        {
            return GetObjectPath(GetAssemblyName(), GetNamespaces(), GetSortingDataPaths());
        }

        /// <summary>
        /// With a comparer set, TrackChanges true puts it on the view and false sets CustomSort to
        /// null; with no comparer, the view's sort is left as it is.
        /// </summary>
        private static void CustomComparerOrTrackChangesPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var context = (T) dependencyObject;
            if (context.View == null)
                return;

            if (context.CustomComparer != null)
                context.View.CustomSort = context.TrackChanges ? context.CustomComparer : null;
        }

        private static void ViewPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var context = (T) dependencyObject;

            // Removes the comparer from the old view so that view stops sorting with it.
            if (args.OldValue != null)
                ((ListCollectionView) args.OldValue).CustomSort = null;
            
            // The comparer goes onto a new view whatever the value of TrackChanges.
            if (args.NewValue != null && context.CustomComparer != null)
                ((ListCollectionView) args.NewValue).CustomSort = context.CustomComparer;
        }

        private static void PathPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var context = (T) dependencyObject;
            var oldPath = (ObjectPath.Path)args.OldValue;
            var newPath = (ObjectPath.Path)args.NewValue;

            // Tracking is stopped only when it could have been started, which means a collection
            // is present.
            if (oldPath != null)
            {
                if (context.trackingCollection != null)
                    oldPath.StopTrackingChanges(context);
                // PathDataChanged is static, so one delegate serves every tracker; the path passes
                // the tracker back as the dependency object.
                oldPath.PathDataChanged -= PathDataChanged;
            }

            // Tracking starts only when a collection is present, as in CollectionPropertyChanged.
            if (newPath != null) {
                newPath.PathDataChanged += PathDataChanged;
                if (context.trackingCollection != null)
                    newPath.StartTrackingChanges(context);
            }
        }

        private static void CollectionPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var context = (T) dependencyObject;
            var oldValue = (INotifyCollectionChanged)args.OldValue;
            var newValue = (INotifyCollectionChanged)args.NewValue;

            // Tracking stops before trackingCollection is replaced and starts after it, because
            // every path starts by reading trackingCollection.
            if (oldValue != null)
                context.Path?.StopTrackingChanges(context);

            context.trackingCollection = newValue;

            if (newValue != null)
                context.Path?.StartTrackingChanges(context);
        }

        /// <summary>
        /// Requires View to be set; with a null View, reading CustomSort throws a
        /// NullReferenceException.
        /// </summary>
        private static void PathDataChanged(ObjectPath.Path path, DependencyObject dependencyObject)
        {
            var context = (T) dependencyObject;
            var oldSortComparer = context.View.CustomSort;

            // Для перерасчета убираем и возвращаем сортировку
            context.View.CustomSort = null;
            context.View.CustomSort = oldSortComparer;
        }

        /// <summary>
        /// Example: namespaces "App.Models; App.Vm" and paths
        /// "(Order.Total);(Order.Customer).(Customer.Name)" give two chains, collection to
        /// OrderTotal and collection to OrderCustomer to CustomerName, which are merged; a single
        /// chain is returned without merging.
        /// </summary>
        private static ObjectPath.Path GetObjectPath(string assemblyNameString, string namespacesString, string sortingDataPathsString)
        {
            if (assemblyNameString.IsNullOrWhiteSpace() ||
                namespacesString.IsNullOrWhiteSpace() ||
                sortingDataPathsString.IsNullOrWhiteSpace())
            {
                return null;
            }

            assemblyNameString = assemblyNameString.Trim();
            var namespaces = GetNamespacesList(namespacesString).ToList();
            // A value made only of separators, such as ";;", passes the blank check but yields no
            // namespaces.
            if (namespaces.Count == 0)
                throw new Exception("Invalid namespaces value: '" + namespacesString + "'");

            // Every chain starts from the tracker's own collection and then adds one dependency
            // property per chunk.
            var startPath = ObjectPath.Create<T>(cd => cd.trackingCollection);
            var paths = new List<ObjectPath.Path>();
            foreach (var path in GetChainPaths(sortingDataPathsString))
            {
                var objectPath = startPath;
                foreach (var chunkPath in GetPathDependencyProperties(path))
                {
                    var pair = GetTypeAndDependencyPropertyNames(chunkPath);
                    var type = GetType(pair.First, assemblyNameString, namespaces);
                    var dependencyProperty = GetDependencyProperty(pair.Second, type);
                    objectPath = objectPath.Combine(dependencyProperty);
                }

                paths.Add(objectPath);
            }

            return paths.Count == 1 ? paths[0] : ObjectPath.Merge(paths);
        }

        /// <summary>
        /// Tries each namespace in order and keeps the first match, e.g. "App.Models.Order, App"
        /// before "App.Vm.Order, App"; the exception lists every namespace that was tried.
        /// </summary>
        private static Type GetType(string typeName, string assemblyName, IReadOnlyCollection<string> possibleNamespaces)
        {
            var type =
                possibleNamespaces.Select(ns => GetTypeByName(ns + "." + typeName + ", " + assemblyName))
                    .FirstOrDefault(t => t != null);
            if (type == null)
                throw new Exception("Type '" + typeName + "' in namespaces " +
                    possibleNamespaces.Select(n => "'" + n + "'").Join(", ") +
                    " not exists");
            return type;
        }

        private static DependencyProperty GetDependencyProperty(string dependencyPropertyName, Type ownerType)
        {
            // Looks up a dependency property registered under this name on the resolved type and
            // throws when none is found.
            var property = DependencyPropertyDescriptor.FromName(dependencyPropertyName, ownerType, ownerType);
            if (property == null)
                throw new Exception(string.Format("DependencyProperty '{0}' for type '{1}' not exists", dependencyPropertyName, ownerType));
            return property.DependencyProperty;
        }

        private static IEnumerable<string> GetNamespacesList(string namespaces)
        {
            // Splits on ';', drops blank entries and trims the rest, so " A ; ;B" gives "A" and
            // "B".
            return namespaces.Split(';').Where(s => !s.IsNullOrWhiteSpace()).Select(s => s.Trim());
        }

        private static IEnumerable<string> GetChainPaths(string paths)
        {
            // Splits into chains in the same way as the namespaces list, so each entry is one
            // dotted chain of parenthesized chunks.
            return paths.Split(';').Where(s => !s.IsNullOrWhiteSpace()).Select(s => s.Trim());
        }

        private static IEnumerable<string> GetPathDependencyProperties(string chainPath)
        {
            // The whole chain is checked against RegexMatch before its chunks are extracted.
            if (!chainPath.Match(RegexMatch))
                throw new Exception("Invalid syntax in SortingDataPathsProperty value: '" + chainPath + "'");

            return RegexParse.Matches(chainPath).Cast<Match>().Select(m=>m.Groups[1].Value);
        }

        private static Pair<string, string> GetTypeAndDependencyPropertyNames(string pathChunk)
        {
            // Parts are trimmed, so a chunk like "( .Total)", which the regex accepts, leaves an
            // empty type name and throws here.
            var split = pathChunk.Split('.').Select(s => s.Trim()).ToList();
            if (split.Count != 2 || split.Any(s => s.Length == 0))
                throw new Exception("Invalid syntax in SortingDataPathsProperty value: '" + pathChunk + "'");

            return new Pair<string, string>(split[0], split[1]);
        }
    }
}

/*
 * Keeps an ItemsControl's items sorted according to attached properties, with one SortingTracker
 * per control held in a static dictionary. Any change to one of these properties runs
 * PropertyChangedCallback, which creates the tracker on the first change. Later changes are left
 * to the tracker, whose static constructor declares which of its derived values depend on which
 * attached properties: the path, the comparer, whether changes are tracked, and the observed
 * collection. Unloading removes and disposes the tracker and arms a one-shot Loaded handler that
 * creates it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.DependencyPropertyWrappers;

namespace IxteMex.Common.Ui.AttachedServices
{
    /// <summary>
    /// Attached properties that keep an ItemsControl's items sorted. Setting any one of them on a
    /// control creates that control's single tracker, which lives until the control is unloaded
    /// and is created again when it is loaded.
    /// </summary>
    public sealed class StaticSortings : DependencyObject
    {
        /// <summary>
        /// Comparer, PropertyName, AssemblyName, Namespaces and SortingDataPaths are registered
        /// through the private helper below, so each defaults to null and shares
        /// PropertyChangedCallback.
        /// </summary>
        public static readonly DependencyProperty ComparerProperty = RegisterAttached("Comparer", typeof (Func<object, object, int>));
        public static readonly DependencyProperty PropertyNameProperty = RegisterAttached("PropertyName", typeof (string));
        /// <summary>
        /// Defaults to Ascending. WPF invokes the change callback only when the effective value
        /// changes, so setting Ascending on a fresh control creates no tracker, while setting
        /// Descending does.
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.RegisterAttached("SortDirection", typeof (ListSortDirection), typeof (StaticSortings), new PropertyMetadata(ListSortDirection.Ascending, PropertyChangedCallback));
        public static readonly DependencyProperty AssemblyNameProperty = RegisterAttached("AssemblyName", typeof (string));
        public static readonly DependencyProperty NamespacesProperty = RegisterAttached("Namespaces", typeof (string));
        public static readonly DependencyProperty SortingDataPathsProperty = RegisterAttached("SortingDataPaths", typeof (string));

        /// <summary>
        /// Per-control state that derives the comparer, the object path and the collection to
        /// observe from the control's attached properties and its visibility.
        /// </summary>
        private sealed class SortingTracker : SortingTrackerBase<SortingTracker>, IDisposable
        {
            /// <summary>
            /// Dependencies are declared once for the type and shared by every instance. Each
            /// AddDependency call names a key, the method that computes its value from a tracker,
            /// and the paths on which that value depends.
            /// </summary>
            static SortingTracker()
            {
                itemsSourcePropertyWrapper = DependencyPropertyWrapper.GetWrapperFor(ItemsControl.ItemsSourceProperty);
                var itemsControlPath = ObjectPath.Create<SortingTracker>(st => st.itemsControl);
                tracker.AddDependency(
                    PathPropertyKey,
                    st => st.GetObjectPath(),
                    itemsControlPath.Combine(AssemblyNameProperty),
                    itemsControlPath.Combine(NamespacesProperty),
                    itemsControlPath.Combine(SortingDataPathsProperty));
                tracker.AddDependency(
                    CustomComparerPropertyKey,
                    st => st.GetCustomComparer(),
                    itemsControlPath.Combine(SortDirectionProperty),
                    itemsControlPath.Combine(PropertyNameProperty),
                    itemsControlPath.Combine(ComparerProperty));
                // TrackChanges mirrors IsVisible, so a hidden control gets no collection from
                // GetCollection.
                tracker.AddDependency(
                    TrackChangesPropertyKey, 
                    st => st.itemsControl.IsVisible, 
                    ObjectPath.Create<SortingTracker>(st => st.itemsControl).Combine(UIElement.IsVisibleProperty));
                // Depends on TrackChanges, Path and View, the same three values that GetCollection
                // checks, so it chains on the values derived above.
                tracker.AddDependency(
                    CollectionPropertyKey, 
                    st => st.GetCollection(),
                    ObjectPath.CreatePath(TrackChangesProperty),
                    ObjectPath.CreatePath(PathProperty),
                    ObjectPath.CreatePath(ViewProperty));
            }

            /// <summary>
            /// Fixed for the tracker's lifetime; the same control is the key under which the
            /// tracker sits in RegisteredItemsControls.
            /// </summary>
            private readonly ItemsControl itemsControl;

            public SortingTracker(ItemsControl itemsControl)
            {
                this.itemsControl = itemsControl;
                // The view is taken from ItemsSource now, and from every later change through this
                // handler, before the tracker registers itself.
                itemsSourcePropertyWrapper.AddValueChanged(itemsControl, ItemsSourcePropertyChanged);
                SetViewFromItemsSource(itemsControl.ItemsSource);
                tracker.Register(this);
            }

            public void Dispose()
            {
                // Undoes both subscriptions made in the constructor, so the shared static wrapper
                // and tracker stop referring to this instance.
                itemsSourcePropertyWrapper.RemoveValueChanged(itemsControl, ItemsSourcePropertyChanged);
                tracker.UnRegister(this);
            }

            protected override string GetAssemblyName()
            {
                return StaticSortings.GetAssemblyName(itemsControl);
            }

            protected override string GetNamespaces()
            {
                return StaticSortings.GetNamespaces(itemsControl);
            }

            protected override string GetSortingDataPaths()
            {
                return StaticSortings.GetSortingDataPaths(itemsControl);
            }

            /// <summary>
            /// PropertyName takes precedence over Comparer. With PropertyName "Name" and
            /// Descending, the result is DescendingPropertyComparer("Name") even when a Comparer
            /// delegate is set. With neither property set the result is null. The direction only
            /// chooses between the ascending and descending wrappers.
            /// </summary>
            private IComparer GetCustomComparer()
            {
                var sortDirection = StaticSortings.GetSortDirection(this.itemsControl);
                var propertyName = StaticSortings.GetPropertyName(this.itemsControl);
                if (propertyName != null)
                {
                    return sortDirection == ListSortDirection.Ascending ? new AscendingPropertyComparer(propertyName)
                        : new DescendingPropertyComparer(propertyName);
                }
                var comparer = StaticSortings.GetComparer(this.itemsControl);
                return comparer == null ? null 
                    : sortDirection == ListSortDirection.Ascending ? new AscendingComparer(comparer) 
                    : new DescendingComparer(comparer);
            }

            /// <summary>
            /// Nothing is observed until a path, a view and visibility are all present. The view's
            /// source collection must implement INotifyCollectionChanged, or the cast throws
            /// InvalidCastException.
            /// </summary>
            private INotifyCollectionChanged GetCollection()
            {
                if (Path == null || View == null || !TrackChanges)
                {
                    return null;
                }
                return (INotifyCollectionChanged)View.SourceCollection;
            }
        }
        
        /// <summary>
        /// Shared by all controls and guarded by locking the dictionary itself in the callbacks
        /// below.
        /// </summary>
        private static readonly IDictionary<ItemsControl, SortingTracker> RegisteredItemsControls = new Dictionary<ItemsControl, SortingTracker>();

        /// <summary>
        /// The owner is StaticSortings and the default is null, and every property registered here
        /// routes its changes to PropertyChangedCallback.
        /// </summary>
        private static DependencyProperty RegisterAttached(string name, Type propType)
        {
            return DependencyProperty.RegisterAttached(
                name, 
                propType, 
                typeof (StaticSortings), 
                new PropertyMetadata(null, PropertyChangedCallback));
        }

        /// <summary>
        /// Each accessor throws ArgumentNullException for a null control and otherwise only reads
        /// or writes the attached value; tracker creation happens in the change callback.
        /// </summary>
        public static Func<object, object, int> GetComparer(ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            return (Func<object, object, int>)itemsControl.GetValue(ComparerProperty);
        }

        public static void SetComparer(ItemsControl itemsControl, Func<object, object, int> comparer)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            itemsControl.SetValue(ComparerProperty, comparer);
        }

        public static string GetPropertyName(ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            return (string)itemsControl.GetValue(PropertyNameProperty);
        }

        public static void SetPropertyName(ItemsControl itemsControl, string propertyName)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            itemsControl.SetValue(PropertyNameProperty, propertyName);
        }

        public static ListSortDirection GetSortDirection(ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            return (ListSortDirection)itemsControl.GetValue(SortDirectionProperty);
        }

        public static void SetSortDirection(ItemsControl itemsControl, ListSortDirection sortDirection)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            itemsControl.SetValue(SortDirectionProperty, sortDirection);
        }

        public static string GetAssemblyName(ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            return (string)itemsControl.GetValue(AssemblyNameProperty);
        }

        public static void SetAssemblyName(ItemsControl itemsControl, string assemblyName)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            itemsControl.SetValue(AssemblyNameProperty, assemblyName);
        }

        public static string GetNamespaces(ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            return (string)itemsControl.GetValue(NamespacesProperty);
        }

        public static void SetNamespaces(ItemsControl itemsControl, string namespaces)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            itemsControl.SetValue(NamespacesProperty, namespaces);
        }

        public static string GetSortingDataPaths(ItemsControl itemsControl)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            return (string)itemsControl.GetValue(SortingDataPathsProperty);
        }

        public static void SetSortingDataPaths(ItemsControl itemsControl, string sortingDataPaths)
        {
            if (itemsControl == null)
            {
                throw new ArgumentNullException("itemsControl");
            }
            itemsControl.SetValue(SortingDataPathsProperty, sortingDataPaths);
        }

        /// <summary>
        /// The cast requires the target to be an ItemsControl. Only the first change on an
        /// unregistered control does work here: it creates the tracker and subscribes Unloaded.
        /// Later changes find the key and return, leaving updates to the tracker's dependencies.
        /// The event args are never read, which lets OnItemsControlLoaded pass an empty one.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var itemsControl = (ItemsControl) dependencyObject;
            lock (RegisteredItemsControls)
            {
                if (!RegisteredItemsControls.ContainsKey(itemsControl))
                {
                    RegisteredItemsControls.Add(itemsControl, new SortingTracker(itemsControl));
                    itemsControl.Unloaded += OnItemsControlUnloaded;
                }
            }
        }

        private static void OnItemsControlUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var itemsControl = (ItemsControl) sender;
            // Unsubscribed first so a repeated Unloaded cannot index a key that has already been
            // removed. Loading the control again, or a later property change, registers it again.
            itemsControl.Unloaded -= OnItemsControlUnloaded;
            // Armed before the tracker is removed, so loading the control again creates a new one.
            // If a property changes while the control is unloaded, the callback registers a
            // tracker first; the Loaded handler then finds it present and only unsubscribes
            // itself.
            itemsControl.Loaded += OnItemsControlLoaded;
            lock (RegisteredItemsControls)
            {
                // The key is present because Unloaded is subscribed only together with the Add in
                // PropertyChangedCallback, and it is unsubscribed just above.
                var sortingTracker = RegisteredItemsControls[itemsControl];
                RegisteredItemsControls.Remove(itemsControl);
                // Disposed after removal, so the tracker stops listening to ItemsSource once the
                // dictionary no longer holds it.
                sortingTracker.Dispose();
            }
        }

        private static void OnItemsControlLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var itemsControl = (ItemsControl) sender;
            // Removed before registering again, so each unload arms at most one reload.
            itemsControl.Loaded -= OnItemsControlLoaded;
            PropertyChangedCallback(itemsControl, new DependencyPropertyChangedEventArgs());
        }
    }
}

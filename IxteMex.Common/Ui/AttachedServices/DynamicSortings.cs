/*
 * Turns ToggleButtons into sort headers grouped by an attached GroupName. Buttons with a group are
 * kept in a static group-to-buttons map, and checking or unchecking one sets every other button in
 * the same group to the indeterminate state, so one header per group holds a direction. Each
 * grouped button also gets a SortingTracker, which gives the base tracker values computed from the
 * button: a comparer from IsChecked and PropertyPath or Comparer, a path from the namespace, data
 * path and assembly settings, and the collection to watch from the view built over Source. Both
 * static collections are shared by every button in the process.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyPropertyWrappers;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Reflection;
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.AttachedServices {
    [PublicAPI]
    public sealed class DynamicSortings : DependencyObject {
        /// <summary>
        /// Static map from group name to its buttons, read when a button's check state changes;
        /// writes to it are made under a lock on it.
        /// </summary>
        private static readonly HashSetMultiDictionary<string, ToggleButton> groupNameToElements = new HashSetMultiDictionary<string, ToggleButton>();
        /// <summary>
        /// Live trackers, one created when a button first gets a group; kept here so they can be
        /// found by button and disposed when the group is cleared. Guarded by a lock on itself.
        /// </summary>
        private static readonly HashSet<SortingTracker> columns = new HashSet<SortingTracker>();

        /// <summary>
        /// Only this property has a change callback; the other settings are read by the tracker
        /// when it recomputes its values.
        /// </summary>
        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.RegisterAttached("GroupName", typeof(string), typeof(DynamicSortings), new PropertyMetadata(null, OnGroupNameChanged));
        public static readonly DependencyProperty ComparerProperty = DependencyProperty.RegisterAttached("Comparer", typeof(Func<object, object, int>), typeof(DynamicSortings));
        [Obsolete("Следует использовать \"System.Collections.Generic.Comparer<T>.Create(x => x.PropertyPath)\".")]
        public static readonly DependencyProperty PropertyPathProperty = DependencyProperty.RegisterAttached("PropertyPath", typeof(string), typeof(DynamicSortings));
        public static readonly DependencyProperty SourceProperty = DependencyProperty.RegisterAttached("Source", typeof(object), typeof(DynamicSortings));
        public static readonly DependencyProperty AssemblyNameProperty = DependencyProperty.RegisterAttached("AssemblyName", typeof(string), typeof(DynamicSortings));
        public static readonly DependencyProperty NamespacesProperty = DependencyProperty.RegisterAttached("Namespaces", typeof(string), typeof(DynamicSortings));
        public static readonly DependencyProperty SortingDataPathsProperty = DependencyProperty.RegisterAttached("SortingDataPaths", typeof(string), typeof(DynamicSortings));

        public static string GetGroupName(ToggleButton element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            return (string)element.GetValue(GroupNameProperty);
        }

        public static void SetGroupName(ToggleButton element, string value) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(GroupNameProperty, value);
        }

        public static Func<object, object, int> GetComparer(ToggleButton element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            return (Func<object, object, int>)element.GetValue(ComparerProperty);
        }

        public static void SetComparer(ToggleButton element, Func<object, object, int> value) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(ComparerProperty, value);
        }

        public static string GetPropertyPath(ToggleButton element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            return (string)element.GetValue(PropertyPathProperty);
        }

        public static void SetPropertyPath(ToggleButton element, string value) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(PropertyPathProperty, value);
        }

        public static object GetSource(ToggleButton element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            return element.GetValue(SourceProperty);
        }

        public static void SetSource(ToggleButton element, object value) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(SourceProperty, value);
        }

        public static string GetAssemblyName(ToggleButton element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            return (string)element.GetValue(AssemblyNameProperty);
        }

        public static void SetAssemblyName(ToggleButton element, string value) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(AssemblyNameProperty, value);
        }

        public static string GetNamespaces(ToggleButton element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            return (string)element.GetValue(NamespacesProperty);
        }

        public static void SetNamespaces(ToggleButton element, string value) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(NamespacesProperty, value);
        }

        public static string GetSortingDataPaths(ToggleButton element) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            return (string)element.GetValue(SortingDataPathsProperty);
        }

        public static void SetSortingDataPaths(ToggleButton element, string value) {
            if (element == null) {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(SortingDataPathsProperty, value);
        }

        /// <summary>
        /// Four cases: no group to a group registers the button and creates its tracker; a group to
        /// another group moves the registration and keeps the tracker; a group to none unregisters
        /// and disposes the tracker; none to none does nothing.
        /// </summary>
        private static void OnGroupNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var element = (ToggleButton)d;
            var groupNameNew = e.NewValue as string;
            var groupNameOld = e.OldValue as string;

            if (groupNameNew == groupNameOld) {
                return;
            }

            // An empty old name means the button was not registered, so there is nothing to remove
            // first.
            if (groupNameOld.IsNullOrEmpty()) {
                if (!groupNameNew.IsNullOrEmpty()) {
                    RegisterButtonInGroup(groupNameNew, element);
                    lock (columns) {
                        columns.Add(new SortingTracker(element));
                    }
                }
                return;
            }

            UnregisterButtonFromGroup(groupNameOld, element);

            if (groupNameNew.IsNullOrEmpty()) {
                // ToArray copies the matches before removal, because the set cannot be changed
                // while the query is still enumerating it.
                lock (columns) {
                    (from cd in columns
                     where cd.Button == element
                     select cd)
                        .ToArray()
                        .ForEach(p => {
                            columns.Remove(p);
                            p.Dispose();
                        });
                }
                return;
            }

            // The tracker made on the first assignment stays in place; it reads GroupName from the
            // button, so it follows the new group.
            RegisterButtonInGroup(groupNameNew, element);
        }

        private static void RegisterButtonInGroup(string groupName, ToggleButton element) {
            lock (groupNameToElements) {
                groupNameToElements.Add(groupName, element);
            }

            // Handlers are added here and removed in UnregisterButtonFromGroup; the callback only
            // registers a button that is not registered, so each button holds one handler pair.
            element.Checked += ToggleButtonChecked;
            element.Unchecked += ToggleButtonUnchecked;
        }

        private static void UnregisterButtonFromGroup(string groupName, ToggleButton element) {
            lock (groupNameToElements) {
                groupNameToElements.Remove(groupName, element);
            }

            element.Checked -= ToggleButtonChecked;
            element.Unchecked -= ToggleButtonUnchecked;
        }

        private static void ToggleButtonChecked(object sender, RoutedEventArgs e) {
            UpdateIsCheckedForButtonsInGroup((ToggleButton)sender);
        }

        private static void ToggleButtonUnchecked(object sender, RoutedEventArgs e) {
            UpdateIsCheckedForButtonsInGroup((ToggleButton)sender);
        }

        private static void UpdateIsCheckedForButtonsInGroup(ToggleButton currentSortingButton) {
            // Setting IsChecked to null raises Indeterminate rather than Checked or Unchecked, so
            // resetting the other buttons does not reenter this method. Example: in a group of
            // three, checking the second sets the first and third to null.
            foreach (var currentButton in groupNameToElements[GetGroupName(currentSortingButton)].Where(btn => btn != currentSortingButton)) {
                currentButton.IsChecked = null;
            }
        }

        /// <summary>
        /// Per-button adapter for the base sorting tracker: it supplies the button's settings and
        /// computes the comparer and the watched collection from them.
        /// </summary>
        private sealed class SortingTracker : SortingTrackerBase<SortingTracker>, IDisposable {
            private readonly ToggleButton button;

            /// <summary>
            /// Declares, once for all instances, each value key with the function that computes it
            /// and the property paths it depends on: the path from Namespaces, SortingDataPaths and
            /// AssemblyName; the comparer from IsChecked, PropertyPath and Comparer; TrackChanges
            /// from the button's IsVisible; the collection from Path, TrackChanges, IsChecked,
            /// GroupName and View.
            /// </summary>
            static SortingTracker() {
                itemsSourcePropertyWrapper = DependencyPropertyWrapper.GetWrapperFor(SourceProperty);
                var buttonPath = ObjectPath.Create<SortingTracker>(st => st.button);
                tracker.AddDependency(
                    PathPropertyKey,
                    st => st.GetObjectPath(),
                    buttonPath.Combine(NamespacesProperty),
                    buttonPath.Combine(SortingDataPathsProperty),
                    buttonPath.Combine(AssemblyNameProperty));
                tracker.AddDependency(
                    CustomComparerPropertyKey,
                    st => st.GetCustomComparer(),
                    buttonPath.Combine(ToggleButton.IsCheckedProperty),
                    buttonPath.Combine(PropertyPathProperty),
                    buttonPath.Combine(ComparerProperty));
                tracker.AddDependency(
                    TrackChangesPropertyKey,
                    st => st.button.IsVisible,
                    buttonPath.Combine(UIElement.IsVisibleProperty));
                tracker.AddDependency(
                    CollectionPropertyKey,
                    st => st.GetCollection(),
                    ObjectPath.CreatePath(PathProperty),
                    ObjectPath.CreatePath(TrackChangesProperty),
                    buttonPath.Combine(ToggleButton.IsCheckedProperty),
                    buttonPath.Combine(GroupNameProperty),
                    ObjectPath.CreatePath(ViewProperty));
            }

            internal SortingTracker(ToggleButton button) {
                // The field is set before registration, since every dependency declared in the
                // static constructor reads values through it.
                this.button = button;

                // Source changes are watched through the wrapper, and the current Source is
                // applied at once, so a Source set before the group is picked up too.
                itemsSourcePropertyWrapper.AddValueChanged(button, ItemsSourcePropertyChanged);
                SetViewFromItemsSource(GetSource(button));
                tracker.Register(this);
            }

            /// <summary>
            /// Undoes both subscriptions made in the constructor; called when the button's group is
            /// cleared.
            /// </summary>
            public void Dispose() {
                itemsSourcePropertyWrapper.RemoveValueChanged(button, ItemsSourcePropertyChanged);
                tracker.UnRegister(this);
            }

            internal ToggleButton Button {
                get { return button; }
            }

            protected override string GetAssemblyName() {
                return DynamicSortings.GetAssemblyName(button);
            }

            protected override string GetNamespaces() {
                return DynamicSortings.GetNamespaces(button);
            }

            protected override string GetSortingDataPaths() {
                return DynamicSortings.GetSortingDataPaths(button);
            }

            private IComparer GetCustomComparer() {
                // IsChecked null means the column is not sorted, so no comparer is produced.
                if (!button.IsChecked.HasValue) {
                    return null;
                }
                // True sorts ascending and false descending.
                var sortDirection = button.IsChecked.Value ? ListSortDirection.Ascending : ListSortDirection.Descending;
                var propertyPath = GetPropertyPath(button);
                // A PropertyPath, when set, takes precedence; the Comparer delegate is used only
                // when no path is given.
                if (propertyPath != null) {
                    return sortDirection == ListSortDirection.Ascending
                               ? new AscendingPropertyComparer(propertyPath)
                               : new DescendingPropertyComparer(propertyPath);
                }
                var comparer = GetComparer(button);
                // With neither a path nor a delegate the column has no comparer, even when
                // checked.
                if (comparer == null) {
                    return null;
                }
                return sortDirection == ListSortDirection.Ascending
                           ? new AscendingComparer(comparer)
                           : new DescendingComparer(comparer);
            }

            private INotifyCollectionChanged GetCollection() {
                // The collection is watched only when a path exists, the button has a direction,
                // TrackChanges is true and the button has a group and a view. For example a hidden
                // or indeterminate button yields null, and a checked visible one over a view whose
                // source is an ObservableCollection yields that collection.
                if (Path == null || !button.IsChecked.HasValue || !TrackChanges) {
                    return null;
                }

                var groupName = GetGroupName(button);
                var view = View;

                // A source collection that does not report its changes also gives null.
                return groupName.IsNullOrEmpty() || view == null
                    ? null
                    : view.SourceCollection as INotifyCollectionChanged;
            }
        }
    }
}

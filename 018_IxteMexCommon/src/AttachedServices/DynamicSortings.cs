/*
 * Attached properties for toggle buttons. When a button gets a non-empty GroupName, it is added to
 * a static group map and a SortingTracker is created for it; both static collections are guarded
 * by locks. Checking or unchecking a button sets every other button in its group to the
 * indeterminate state, so the toggled button's direction is the one left in effect. Each tracker
 * reads its button's properties: IsChecked gives the direction, PropertyPath or Comparer decides
 * how items compare, and Source gives the view. Clearing GroupName removes the button from its
 * group and disposes its tracker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyPropertyWrappers;
using Brarovo.Framework.Common.ObjectPaths;
using JetBrains.Annotations;

namespace IxteMex.Common.AttachedServices
{
    /// <summary>
    /// Сортирует элементы списка по выбранному полю при нажатии на кнопку или другой контрол с IsChecked<br></br>
    /// </summary>
    /// <remarks>
    /// Можно сортировать по полю (PropertyPath) или явно указать Comparer<br></br>
    /// </remarks>
    public sealed class DynamicSortings : DependencyObject
    {
        /// <summary>
        /// Кнопки, отвечающие за сортировку, сгруппированные по имени группы
        /// </summary>
        private static readonly HashSetMultiDictionary<string, ToggleButton> groupNameToElements = new HashSetMultiDictionary<string, ToggleButton>();

        /// <summary>
        /// Колонки для сортировки
        /// </summary>
        private static readonly HashSet<SortingTracker> columns = new HashSet<SortingTracker>();

        /// <summary>
        /// Определяет группу кнопок
        /// </summary>
        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.RegisterAttached(
            "GroupName",
            typeof(string),
            typeof(DynamicSortings),
            new PropertyMetadata(null, OnGroupNameChanged));

        /// <summary>
        /// Two-argument comparison delegate. It is read only when PropertyPath is null, and it is
        /// wrapped in an ascending or descending comparer according to IsChecked.
        /// </summary>
        public static readonly DependencyProperty ComparerProperty = DependencyProperty.RegisterAttached(
            "Comparer",
            typeof(Func<object, object, int>),
            typeof(DynamicSortings));

        /// <summary>
        /// Takes precedence over Comparer whenever it is not null. An empty string still counts as
        /// set, because only null is checked.
        /// </summary>
        public static readonly DependencyProperty PropertyPathProperty = DependencyProperty.RegisterAttached(
            "PropertyPath",
            typeof(string),
            typeof(DynamicSortings));

        /// <summary>
        /// Each tracker listens for changes to this value through a property wrapper and passes the
        /// current value to SetViewFromItemsSource.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.RegisterAttached(
            "Source",
            typeof(object),
            typeof(DynamicSortings));

        /// <summary>
        /// AssemblyName, Namespaces and SortingDataPaths reach the base tracker through its
        /// overrides. They are also listed as the inputs that the PathPropertyKey value depends on,
        /// so changing any of them recomputes the path.
        /// </summary>
        public static readonly DependencyProperty AssemblyNameProperty = DependencyProperty.RegisterAttached(
            "AssemblyName",
            typeof(string),
            typeof(DynamicSortings));

        public static readonly DependencyProperty NamespacesProperty = DependencyProperty.RegisterAttached(
            "Namespaces",
            typeof(string),
            typeof(DynamicSortings));

        public static readonly DependencyProperty SortingDataPathsProperty = DependencyProperty.RegisterAttached(
            "SortingDataPaths",
            typeof(string),
            typeof(DynamicSortings));

        /// <summary>
        /// Every accessor in this class accepts only a ToggleButton and throws
        /// ArgumentNullException for null.
        /// </summary>
        public static string GetGroupName(ToggleButton element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            return (string)element.GetValue(GroupNameProperty);
        }

        public static void SetGroupName(ToggleButton element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(GroupNameProperty, value);
        }

        public static Func<object, object, int> GetComparer(ToggleButton element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            return (Func<object, object, int>)element.GetValue(ComparerProperty);
        }

        public static void SetComparer(ToggleButton element, Func<object, object, int> value)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(ComparerProperty, value);
        }

        public static string GetPropertyPath(ToggleButton element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            return (string)element.GetValue(PropertyPathProperty);
        }

        public static void SetPropertyPath(ToggleButton element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(PropertyPathProperty, value);
        }

        public static object GetSource(ToggleButton element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            return element.GetValue(SourceProperty);
        }

        public static void SetSource(ToggleButton element, object value)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(SourceProperty, value);
        }

        public static string GetAssemblyName(ToggleButton element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            return (string)element.GetValue(AssemblyNameProperty);
        }

        public static void SetAssemblyName(ToggleButton element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(AssemblyNameProperty, value);
        }

        public static string GetNamespaces(ToggleButton element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            return (string)element.GetValue(NamespacesProperty);
        }

        public static void SetNamespaces(ToggleButton element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(NamespacesProperty, value);
        }

        public static string GetSortingDataPaths(ToggleButton element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            return (string)element.GetValue(SortingDataPathsProperty);
        }

        public static void SetSortingDataPaths(ToggleButton element, string value)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            element.SetValue(SortingDataPathsProperty, value);
        }

        /// <summary>
        /// Creates a tracker only on the first move from an empty to a non-empty group name. It
        /// disposes trackers only on the move back to empty, and for a rename between two non-empty
        /// names it only moves the button between groups.
        /// </summary>
        private static void OnGroupNameChanged(
            [NotNull] DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var toggleButton = (ToggleButton)d;
            var newValue = e.NewValue as string;
            var oldValue = e.OldValue as string;

            // Null and the empty string both count as empty below. A change from one to the other
            // passes this check but then does nothing, because neither value registers.
            if (newValue == oldValue)
            {
                return;
            }

            if (oldValue.IsNullOrEmpty())
            {
                if (!newValue.IsNullOrEmpty())
                {
                    RegisterButtonInGroup(newValue, toggleButton);
                    lock (columns)
                    {
                        columns.Add(new SortingTracker(toggleButton));
                    }
                }
            }
            else
            {
                // The button is unregistered before any re-registration, so its Checked and
                // Unchecked handlers are removed first and are never attached twice.
                UnregisterButtonFromGroup(oldValue, toggleButton);

                if (newValue.IsNullOrEmpty())
                {
                    lock (columns)
                    {
                        // ToArray takes a snapshot first, because removing items from the HashSet
                        // while enumerating it directly would throw InvalidOperationException.
                        columns
                            .Where(cd => Equals(cd.Button, toggleButton))
                            .ToArray()
                            .ForEach(p =>
                            {
                                columns.Remove(p);
                                p.Dispose();
                            });
                    }
                }
                else
                {
                    // On a rename the existing tracker stays alive. Only the group membership and
                    // the event handlers are replaced.
                    RegisterButtonInGroup(newValue, toggleButton);
                }
            }
        }

        /// <summary>
        /// Adds the button to the shared map under its lock and subscribes both handlers.
        /// UnregisterButtonFromGroup reverses exactly these steps.
        /// </summary>
        private static void RegisterButtonInGroup([NotNull] string groupName, [NotNull] ToggleButton element)
        {
            lock (groupNameToElements)
            {
                groupNameToElements.Add(groupName, element);
            }

            element.Checked += ToggleButtonChecked;
            element.Unchecked += ToggleButtonUnchecked;
        }

        private static void UnregisterButtonFromGroup([NotNull] string groupName, [NotNull] ToggleButton element)
        {
            lock (groupNameToElements)
            {
                groupNameToElements.Remove(groupName, element);
            }

            element.Checked -= ToggleButtonChecked;
            element.Unchecked -= ToggleButtonUnchecked;
        }

        private static void ToggleButtonChecked(
            [NotNull] object sender,
            RoutedEventArgs e)
        {
            UpdateIsCheckedForButtonsInGroup((ToggleButton)sender);
        }

        private static void ToggleButtonUnchecked(
            [NotNull] object sender,
            RoutedEventArgs e)
        {
            UpdateIsCheckedForButtonsInGroup((ToggleButton)sender);
        }

        /// <summary>
        /// Looks up the sender's current group and sets every other member to null. For example, in
        /// a group of A, B and C, checking A leaves B and C indeterminate, so their trackers'
        /// comparers become null. Setting IsChecked to null raises Indeterminate rather than
        /// Checked or Unchecked, so this does not call back into itself.
        /// </summary>
        private static void UpdateIsCheckedForButtonsInGroup([NotNull] ToggleButton currentSortingButton)
        {
            foreach (var syncButton in
                     from btn in groupNameToElements[GetGroupName(currentSortingButton)]
                     where btn != currentSortingButton
                     select btn)
            {
                syncButton.IsChecked = null;
            }
        }

        /// <summary>
        /// One tracker per grouped button. It supplies the base tracker with the button's assembly
        /// name, namespaces, sorting data paths, a comparer and a collection, and it follows the
        /// button's Source through a property wrapper.
        /// </summary>
        private sealed class SortingTracker : SortingTrackerBase<SortingTracker>, IDisposable
        {
            [NotNull]
            private readonly ToggleButton button;

            /// <summary>
            /// Runs once for the type. It sets up the Source wrapper and declares, for each base
            /// key, the function that computes its value and the paths on the tracker or its button
            /// whose changes it depends on.
            /// </summary>
            static SortingTracker()
            {
                itemsSourcePropertyWrapper = DependencyPropertyWrapper.GetWrapperFor(SourceProperty);

                var buttonPath = ObjectPath.Create<SortingTracker>(st => st.button);

                // The comparer depends on IsChecked, PropertyPath and Comparer. TrackChanges
                // follows the button's visibility. The collection depends on the path,
                // TrackChanges, IsChecked, GroupName and the view, so hiding the button or
                // clearing its check recomputes the collection.
                tracker
                    .AddDependency(
                        PathPropertyKey,
                        st => st.GetObjectPath(),
                        buttonPath.Combine(NamespacesProperty),
                        buttonPath.Combine(SortingDataPathsProperty),
                        buttonPath.Combine(AssemblyNameProperty))

                    .AddDependency<IComparer>(
                        CustomComparerPropertyKey,
                        st => st.GetCustomComparer(),
                        buttonPath.Combine(ToggleButton.IsCheckedProperty),
                        buttonPath.Combine(PropertyPathProperty),
                        buttonPath.Combine(ComparerProperty))

                    .AddDependency(TrackChangesPropertyKey,
                        st => st.button.IsVisible,
                        buttonPath.Combine(UIElement.IsVisibleProperty))

                    .AddDependency<INotifyCollectionChanged>(
                        CollectionPropertyKey,
                        st => st.GetCollection(),
                        ObjectPath.CreatePath(PathProperty),
                        ObjectPath.CreatePath(TrackChangesProperty),
                        buttonPath.Combine(ToggleButton.IsCheckedProperty),
                        buttonPath.Combine(GroupNameProperty),
                        ObjectPath.CreatePath(ViewProperty));
            }

            /// <summary>
            /// Order matters: the tracker subscribes to Source changes and sets the view from the
            /// current Source before tracker.Register, so the view exists when the tracker is
            /// registered.
            /// </summary>
            internal SortingTracker([NotNull] ToggleButton button)
            {
                this.button = button;

                itemsSourcePropertyWrapper.AddValueChanged(button, ItemsSourcePropertyChanged);

                SetViewFromItemsSource(GetSource(button));

                tracker.Register(this);
            }

            /// <summary>
            /// Undoes the constructor's subscription and registration. It is called when the
            /// button's group name is cleared.
            /// </summary>
            public void Dispose()
            {
                itemsSourcePropertyWrapper.RemoveValueChanged(button, ItemsSourcePropertyChanged);
                tracker.UnRegister(this);
            }

            [NotNull]
            internal ToggleButton Button => button;

            protected override string GetAssemblyName()
            {
                return DynamicSortings.GetAssemblyName(button);
            }

            protected override string GetNamespaces()
            {
                return DynamicSortings.GetNamespaces(button);
            }

            protected override string GetSortingDataPaths()
            {
                return DynamicSortings.GetSortingDataPaths(button);
            }

            /// <summary>
            /// Returns null while IsChecked is null, which is the state other buttons in the group
            /// are pushed into.
            /// </summary>
            [CanBeNull]
            private IComparer GetCustomComparer()
            {
                if (button.IsChecked.HasValue == false)
                {
                    return null;
                }

                // IsChecked true gives Ascending and false gives Descending. For example, a button
                // checked with PropertyPath set yields an AscendingPropertyComparer for that path.
                var sortDirection = button.IsChecked.GetValueOrDefault() ? ListSortDirection.Ascending : ListSortDirection.Descending;

                var propertyPath = GetPropertyPath(button);
                
                if (!(propertyPath is null))
                {
                    return sortDirection == ListSortDirection.Ascending
                        ? new AscendingPropertyComparer(propertyPath) 
                        : new DescendingPropertyComparer(propertyPath) as IComparer;
                }

                // Used only when PropertyPath is null. If no comparer delegate is set either,
                // there is no comparer at all.
                var comparer = GetComparer(button);
                if (comparer == null)
                {
                    return null;
                }

                return sortDirection == ListSortDirection.Ascending
                    ? new AscendingComparer(comparer)
                    : new DescendingComparer(comparer) as IComparer;
            }

            /// <summary>
            /// Hands out the view's source collection only when every condition holds: the path is
            /// set, IsChecked has a value, TrackChanges is true (the button is visible), the group
            /// name is non-empty and a view exists. Otherwise it returns null.
            /// </summary>
            [CanBeNull]
            private INotifyCollectionChanged GetCollection()
            {
                if (Path == null)
                {
                    return null;
                }

                if (!button.IsChecked.HasValue || !TrackChanges)
                {
                    return null;
                }

                var groupName = GetGroupName(button);
                var view = View;
                
                // The source collection is returned only if it implements
                // INotifyCollectionChanged; a plain list yields null.
                return groupName.IsNullOrEmpty() || view == null
                           ? null
                           : view.SourceCollection as INotifyCollectionChanged;
            }
        }
    }
}

/*
 * Attached properties for an ItemsControl. Setting NumerationMode subscribes handlers to the
 * control's ItemContainerGenerator, and those handlers write ItemIndex, IsFirstItem and IsLastItem
 * onto every generated container. Normal numbers the items from 1 and ZeroBased numbers them from
 * 0. None attaches nothing, and the values already written stay on the containers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.AttachedServices
{
    /// <summary>
    /// Дополнительные свойства для <see cref="ItemsControl"/>ов: нумерация элементов и признаки
    /// первого и последнего элемента.
    /// </summary>
    public static class ItemsControlHelper
    {
        public static readonly DependencyProperty ItemIndexProperty = DependencyProperty.RegisterAttached(
            "ItemIndex",
            typeof(int),
            typeof(ItemsControlHelper),
            new PropertyMetadata(default(int)));

        public static readonly DependencyProperty IsFirstItemProperty = DependencyProperty.RegisterAttached(
            "IsFirstItem",
            typeof(bool),
            typeof(ItemsControlHelper),
            new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty IsLastItemProperty = DependencyProperty.RegisterAttached(
            "IsLastItem",
            typeof(bool),
            typeof(ItemsControlHelper),
            new PropertyMetadata(default(bool)));

        public static readonly DependencyProperty NumerationModeProperty = DependencyProperty.RegisterAttached(
            "NumerationMode",
            typeof(NumerationMode),
            typeof(ItemsControlHelper),
            new PropertyMetadata(NumerationMode.None, NumerationModeChangedCallback));

        public static int GetItemIndex(DependencyObject obj)
        {
            return (int)obj.GetValue(ItemIndexProperty);
        }

        public static void SetItemIndex(DependencyObject obj, int value)
        {
            obj.SetValue(ItemIndexProperty, value);
        }

        public static bool GetIsFirstItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFirstItemProperty);
        }

        public static void SetIsFirstItem(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFirstItemProperty, value.ToBoxedBool());
        }

        public static bool GetIsLastItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsLastItemProperty);
        }

        public static void SetIsLastItem(DependencyObject obj, bool value)
        {
            obj.SetValue(IsLastItemProperty, value.ToBoxedBool());
        }

        public static NumerationMode GetNumerationMode(DependencyObject obj)
        {
            return (NumerationMode)obj.GetValue(NumerationModeProperty);
        }

        public static void SetNumerationMode(DependencyObject obj, NumerationMode value)
        {
            obj.SetValue(NumerationModeProperty, value);
        }

        /// <summary>
        /// Handlers are swapped on each mode change: those of the old mode are removed before those
        /// of the new mode are added, so a control carries at most one mode's handlers.
        /// </summary>
        private static void NumerationModeChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            var itemsControl = o as ItemsControl;
            // On anything that is not an ItemsControl the mode is stored but has no effect.
            if (itemsControl == null) return;

            // Undefined enum values, such as an out-of-range cast, throw
            // ArgumentOutOfRangeException in either switch.
            var oldMode = (NumerationMode)args.OldValue;
            switch(oldMode)
            {
                case NumerationMode.Normal:
                    itemsControl.ItemContainerGenerator.ItemsChanged -= UpdateItemsNumeration;
                    itemsControl.ItemContainerGenerator.StatusChanged -= UpdateItemsNumeration;
                    break;
                case NumerationMode.ZeroBased:
                    itemsControl.ItemContainerGenerator.ItemsChanged -= UpdateItemsNumerationZeroBased;
                    itemsControl.ItemContainerGenerator.StatusChanged -= UpdateItemsNumerationZeroBased;
                    break;
                case NumerationMode.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Both ItemsChanged and StatusChanged are handled, so numbering is redone both when
            // the items change and when container generation finishes.
            var newMode = (NumerationMode) args.NewValue;
            switch(newMode)
            {
                case NumerationMode.Normal:
                    itemsControl.ItemContainerGenerator.ItemsChanged += UpdateItemsNumeration;
                    itemsControl.ItemContainerGenerator.StatusChanged += UpdateItemsNumeration;
                    break;
                case NumerationMode.ZeroBased:
                    itemsControl.ItemContainerGenerator.ItemsChanged += UpdateItemsNumerationZeroBased;
                    itemsControl.ItemContainerGenerator.StatusChanged += UpdateItemsNumerationZeroBased;
                    break;
                case NumerationMode.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The sender is the generator that raised the event. Nothing is written until containers
        /// have been generated, because before that ContainerFromIndex has nothing to return.
        /// </summary>
        private static void UpdateItemsNumeration(object sender, EventArgs eventArgs)
        {
            var generator = sender as ItemContainerGenerator;

            if (generator == null || generator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            SetIndexes(generator, 1);
        }

        private static void UpdateItemsNumerationZeroBased(object sender, EventArgs eventArgs)
        {
            var generator = sender as ItemContainerGenerator;

            if (generator == null || generator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            SetIndexes(generator, 0);
        }

        /// <summary>
        /// Walks every item index and writes its values onto each container that exists. For
        /// example, with 3 items and startIndex 1 the indexes are 1, 2 and 3, and IsFirstItem is
        /// true only for the first and IsLastItem only for the third.
        /// </summary>
        private static void SetIndexes(ItemContainerGenerator generator, int startIndex)
        {
            for (int i = 0; i < generator.Items.Count; i++)
            {
                var dependencyObject = generator.ContainerFromIndex(i);
                // Items without a container, for example under virtualization, are skipped and
                // keep whatever values they had.
                if (dependencyObject != null)
                {
                    SetItemIndex(dependencyObject, i + startIndex);
                    SetIsFirstItem(dependencyObject, i == 0);
                    // When there is a single item, that item is both first and last.
                    SetIsLastItem(dependencyObject, i == generator.Items.Count - 1);
                }
            }
        }

        /// <summary>
        /// None: no numbering. Normal: indexes start at 1. ZeroBased: indexes start at 0.
        /// </summary>
        public enum NumerationMode
        {
            None,
            Normal,
            ZeroBased
        }
    }
}

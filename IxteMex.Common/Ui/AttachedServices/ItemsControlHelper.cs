/*
 * Attaches an item index and first-item and last-item flags to the generated item containers of an
 * ItemsControl, so that templates and triggers can bind to them. Setting NumerationMode on an
 * ItemsControl runs a callback. The callback unsubscribes the handler for the old mode from the
 * control's ItemContainerGenerator and subscribes the handler for the new mode to both its
 * ItemsChanged and StatusChanged events. When either event fires and the generator reports
 * ContainersGenerated, the handler walks the items and writes the values onto each realized
 * container, with the index offset by 1 or 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using IxteMex.Common.Extensions;

namespace IxteMex.Common.Ui.AttachedServices
{
    public static class ItemsControlHelper
    {
        #region AttachedProperties

        /// <summary>
        /// Defaults to 0, so a container that has not been numbered yet reads index 0.
        /// </summary>
        public static readonly DependencyProperty ItemIndexProperty =
            DependencyProperty.RegisterAttached(
                "ItemIndex",
                typeof(int),
                typeof(ItemsControlHelper),
                new PropertyMetadata(0));

        public static readonly DependencyProperty IsFirstItemProperty =
            DependencyProperty.RegisterAttached(
                "IsFirstItem",
                typeof(bool),
                typeof(ItemsControlHelper),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsLastItemProperty =
            DependencyProperty.RegisterAttached(
                "IsLastItem",
                typeof(bool),
                typeof(ItemsControlHelper),
                new PropertyMetadata(false));

        /// <summary>
        /// This is the only one of the four properties with a change callback. Setting it is what
        /// wires numbering up or tears it down.
        /// </summary>
        public static readonly DependencyProperty NumerationModeProperty =
            DependencyProperty.RegisterAttached(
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

        #endregion

        #region PropertyChangedCallbacks

        private static void NumerationModeChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs args)
        {
            // Any other element type is ignored, so setting the mode on it attaches nothing.
            var itemsControl = o as ItemsControl;
            if (itemsControl == null)
            {
                return;
            }

            var oldNumerationMode = (NumerationMode)args.OldValue;
            // The old mode's handlers are removed first, and the goto then falls into the None
            // branch to attach the new ones. Switching from Normal to ZeroBased therefore leaves
            // only the zero-based handler subscribed, so two handlers never overwrite each other's
            // indexes.
            switch (oldNumerationMode)
            {
                case NumerationMode.Normal:
                    {
                        itemsControl.ItemContainerGenerator.ItemsChanged -= UpdateItemsNumeration;
                        itemsControl.ItemContainerGenerator.StatusChanged -= UpdateItemsNumeration;
                        goto case NumerationMode.None;
                    }
                case NumerationMode.ZeroBased:
                    {
                        itemsControl.ItemContainerGenerator.ItemsChanged -= UpdateItemsNumerationZeroBased;
                        itemsControl.ItemContainerGenerator.StatusChanged -= UpdateItemsNumerationZeroBased;
                        goto case NumerationMode.None;
                    }
                case NumerationMode.None:
                    {
                        var newNumerationMode = (NumerationMode)args.NewValue;
                        switch (newNumerationMode)
                        {
                            case NumerationMode.Normal:
                                {
                                    itemsControl.ItemContainerGenerator.ItemsChanged += UpdateItemsNumeration;
                                    itemsControl.ItemContainerGenerator.StatusChanged += UpdateItemsNumeration;
                                    return;
                                }
                            case NumerationMode.ZeroBased:
                                {
                                    itemsControl.ItemContainerGenerator.ItemsChanged += UpdateItemsNumerationZeroBased;
                                    itemsControl.ItemContainerGenerator.StatusChanged += UpdateItemsNumerationZeroBased;
                                    return;
                                }
                            case NumerationMode.None:
                                {
                                    return;
                                }
                            default:
                                {
                                    // An enum value outside the three defined members, for example
                                    // one cast from an integer, is rejected.
                                    throw new ArgumentOutOfRangeException();
                                }
                        }
                    }
                default:
                    {
                        throw new ArgumentOutOfRangeException();
                    }
            }
        }

        /// <summary>
        /// Takes plain EventArgs so the same method group fits both the ItemsChanged and
        /// StatusChanged delegate types.
        /// </summary>
        private static void UpdateItemsNumeration(object sender, EventArgs eventArgs)
        {
            var generator = sender as ItemContainerGenerator;
            if (generator == null)
            {
                return;
            }

            // ItemsChanged can arrive before containers exist. Numbering waits for a generator
            // status that has containers to write to.
            if (generator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            // Normal mode numbers from 1.
            SetIndexes(generator, 1);
        }

        private static void UpdateItemsNumerationZeroBased(object sender, EventArgs eventArgs)
        {
            var generator = sender as ItemContainerGenerator;
            if (generator == null)
            {
                return;
            }

            if (generator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            // ZeroBased mode makes the attached index equal the item's position.
            SetIndexes(generator, 0);
        }

        /// <summary>
        /// Writes the index and flags for every position whose container is realized. For three
        /// items with startIndex 1, the indexes are 1, 2 and 3, IsFirstItem is true only at
        /// position 0, and IsLastItem is true only at position 2.
        /// </summary>
        private static void SetIndexes(ItemContainerGenerator generator, int startIndex)
        {
            for (var i = 0; i < generator.Items.Count; i++)
            {
                var container = generator.ContainerFromIndex(i);
                // Items without a realized container, for example under virtualization, are
                // skipped and keep whatever values they already had.
                if (container == null)
                {
                    continue;
                }

                SetItemIndex(container, i + startIndex);
                SetIsFirstItem(container, i == 0);
                // The last-item flag is measured against the item count, not the count of realized
                // containers. A single item is therefore both first and last.
                SetIsLastItem(container, i == generator.Items.Count - 1);
            }
        }
        #endregion

        /// <summary>
        /// Selects which handler the change callback attaches. None attaches no handler, so
        /// existing values stay as they are.
        /// </summary>
        public enum NumerationMode
        {
            None,
            Normal,
            ZeroBased
        }
    }
}

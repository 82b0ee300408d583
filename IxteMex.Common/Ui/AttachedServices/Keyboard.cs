/*
 * Attached properties that let a ToggleButton be checked when some other element is released by
 * mouse or touch, and be unchecked when it becomes visible or when click expansion is switched
 * off. KeyboardExpand, set on the triggering element, names the ToggleButton and hooks that
 * element's preview mouse-up and touch-up events. On release, the handler reads ExpandOnClick from
 * the ToggleButton, not from the element, and checks the button only when that flag is true.
 * CollapseWhenIsVisible on the ToggleButton subscribes it to its own IsVisibleChanged event.
 * Setting either flag to false removes its effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.Ui.AttachedServices
{
    public sealed class Keyboard : DependencyObject
    {
        /// <summary>
        /// Set on the element that triggers expansion, and its value is the ToggleButton to check.
        /// The default of null leaves no handlers attached.
        /// </summary>
        public static readonly DependencyProperty KeyboardExpandProperty = DependencyProperty.RegisterAttached(
                "KeyboardExpand",
                typeof(ToggleButton),
                typeof(Keyboard),
                new PropertyMetadata(null, OnKeyboardExpandChanged));

        public static readonly DependencyProperty ExpandOnClickProperty = DependencyProperty.RegisterAttached(
                "ExpandOnClick",
                typeof(bool),
                typeof(Keyboard),
                new PropertyMetadata(false, OnExpandOnClickPropertyChanged));

        public static readonly DependencyProperty CollapseWhenIsVisibleProperty = DependencyProperty.RegisterAttached(
                "CollapseWhenIsVisible",
                typeof(bool),
                typeof(Keyboard),
                new PropertyMetadata(false, OnCollapseWhenIsVisiblePropertyChanged));

        public static bool GetCollapseWhenIsVisible(ToggleButton textBox)
        {
            if (textBox == null) throw new ArgumentNullException(nameof(textBox));
            return (bool)textBox.GetValue(CollapseWhenIsVisibleProperty);
        }

        public static ToggleButton GetKeyboardExpand(UIElement element)
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            return (ToggleButton)element.GetValue(KeyboardExpandProperty);
        }

        public static void SetExpandOnClick(UIElement element, bool value)
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            element.SetValue(ExpandOnClickProperty, value.ToBoxedBool());
        }

        public static bool GetExpandOnClick(UIElement element)
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            return (bool)element.GetValue(ExpandOnClickProperty);
        }

        public static void SetKeyboardExpand(UIElement element, ToggleButton value)
        {
            if (element == null) throw new ArgumentNullException(nameof(element));
            element.SetValue(KeyboardExpandProperty, value);
        }

        public static void SetCollapseWhenIsVisible(ToggleButton textBox, bool value)
        {
            if (textBox == null) throw new ArgumentNullException(nameof(textBox));
            textBox.SetValue(CollapseWhenIsVisibleProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// The handler is removed only when the old value is non-null and added only when the new
        /// value is non-null. Replacing one button with another therefore keeps a single
        /// subscription per element, and the handler looks up the current button each time an event
        /// fires. d must be a UIElement, or the cast throws.
        /// </summary>
        private static void OnKeyboardExpandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var btn = (UIElement)d;
            if (e.OldValue != null)
            {
                btn.PreviewMouseUp -= KeyboardExpand_OnClick;
                btn.PreviewTouchUp -= KeyboardExpand_OnClick;
            }
            if (e.NewValue != null)
            {
                btn.PreviewMouseUp += KeyboardExpand_OnClick;
                btn.PreviewTouchUp += KeyboardExpand_OnClick;
            }
        }

        /// <summary>
        /// A release is ignored if another handler has already handled it or if the pointer is not
        /// over the element. For example, if btn has ExpandOnClick false, releasing over an element
        /// whose KeyboardExpand is btn does nothing.
        /// </summary>
        private static void KeyboardExpand_OnClick(object sender, RoutedEventArgs e)
        {
            if (e.Handled) return;
            var tb = (UIElement)sender;
            if (!tb.IsMouseOver) return;
            var togglebtn = GetKeyboardExpand(tb);
            if (GetExpandOnClick(togglebtn))
                togglebtn.IsChecked = true;
        }

        /// <summary>
        /// WPF calls this only when the value actually changes, so setting true twice adds the
        /// handler once.
        /// </summary>
        private static void OnCollapseWhenIsVisiblePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var toggelButton = (ToggleButton)dependencyObject;
            if (GetCollapseWhenIsVisible(toggelButton))
                toggelButton.IsVisibleChanged += ToggelButtonIsVisibleChangedHandler;
            else
                toggelButton.IsVisibleChanged -= ToggelButtonIsVisibleChangedHandler;
        }

        /// <summary>
        /// This fires on both show and hide, but only the change to visible unchecks the button.
        /// </summary>
        private static void ToggelButtonIsVisibleChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            var toggelButton = (ToggleButton)sender;
            if (toggelButton.IsVisible)
                toggelButton.IsChecked = false;
        }

        /// <summary>
        /// Switching the flag off unchecks the button at once, and switching it on leaves IsChecked
        /// unchanged. The target must be a ToggleButton even though the setter accepts any
        /// UIElement.
        /// </summary>
        private static void OnExpandOnClickPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var toggelButton = (ToggleButton)d;
            if (!GetExpandOnClick(toggelButton))
                toggelButton.IsChecked = false;
        }
    }
}

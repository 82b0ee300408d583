/*
 * Attached properties that link a clicked element to a ToggleButton and drive that button's
 * IsChecked state. Setting KeyboardExpand on an element subscribes it to MouseUp and TouchUp. A
 * release on the element then checks the referenced ToggleButton, but only while that button has
 * ExpandOnClick set to true. Turning ExpandOnClick off unchecks the button at once, and
 * CollapseWhenIsVisible makes the button uncheck itself each time it becomes visible. The handlers
 * are static and shared, so all per-control state lives in the attached values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.AttachedServices
{
    public sealed class Keyboard : DependencyObject
    {
        /// <summary>
        /// Attached to any UIElement and holds the ToggleButton that a mouse or touch release on
        /// that element should check; its change callback manages the element's event
        /// subscriptions.
        /// </summary>
        public static readonly DependencyProperty KeyboardExpandProperty = DependencyProperty.RegisterAttached("KeyboardExpand", typeof(ToggleButton), typeof(Keyboard), new PropertyMetadata(null, OnKeyboardExpandChanged));

        /// <summary>
        /// Read from the target ToggleButton, not from the clicked element, so the default false
        /// means a release does nothing until the button opts in.
        /// </summary>
        public static readonly DependencyProperty ExpandOnClickProperty = DependencyProperty.RegisterAttached("ExpandOnClick", typeof(bool), typeof(Keyboard), new PropertyMetadata(false, OnExpandOnClickPropertyChanged));

        /// <summary>
        /// When true on a ToggleButton, the button is unchecked each time it becomes visible.
        /// </summary>
        public static readonly DependencyProperty CollapseWhenIsVisibleProperty = DependencyProperty.RegisterAttached("CollapseWhenIsVisible", typeof(bool), typeof(Keyboard), new PropertyMetadata(false, OnCollapseWhenIsVisiblePropertyChanged));

        public static bool GetCollapseWhenIsVisible(ToggleButton textBox)
        {
            if (textBox == null)
            {
                throw new ArgumentNullException("textBox");
            }
            return (bool)textBox.GetValue(CollapseWhenIsVisibleProperty);
        }

        public static ToggleButton GetKeyboardExpand(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (ToggleButton)element.GetValue(KeyboardExpandProperty);
        }

        public static void SetExpandOnClick(UIElement element, bool value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(ExpandOnClickProperty, value.ToBoxedBool());
        }

        public static bool GetExpandOnClick(UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            return (bool)element.GetValue(ExpandOnClickProperty);
        }

        public static void SetKeyboardExpand(UIElement element, ToggleButton value)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(KeyboardExpandProperty, value);
        }

        public static void SetCollapseWhenIsVisible(ToggleButton textBox, bool value)
        {
            if (textBox == null)
            {
                throw new ArgumentNullException("textBox");
            }
            textBox.SetValue(CollapseWhenIsVisibleProperty, value.ToBoxedBool());
        }

        private static void OnKeyboardExpandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // ReSharper disable once SuspiciousTypeConversion.Global
            UIElement element = (UIElement)d;

            // удаляем обработчик, если был задан старый элемент
            if (e.OldValue != null)
            {
                // Unsubscribing before subscribing means that switching from one ToggleButton to
                // another leaves a single subscription instead of adding the same static handler
                // twice.
                element.MouseUp -= KeyboardExpand_OnClick;
                element.TouchUp -= KeyboardExpand_OnClick;
            }

            // навешиваем обработчик, если задан новый элемент
            if (e.NewValue != null)
            {
                element.MouseUp += KeyboardExpand_OnClick;
                element.TouchUp += KeyboardExpand_OnClick;
            }
        }

        /// <summary>
        /// Takes RoutedEventArgs so that one method fits both MouseUp and TouchUp through delegate
        /// parameter contravariance. The target is looked up on the sender at each release, so a
        /// later change of KeyboardExpand takes effect without resubscribing.
        /// </summary>
        private static void KeyboardExpand_OnClick(object sender, RoutedEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }
            // Marking the event handled stops a bubbling release from also acting on an ancestor
            // that has its own KeyboardExpand, so only the innermost element reacts.
            e.Handled = true;

            var target = GetKeyboardExpand((UIElement)sender);

            // если свойство expand on click - выставляем на кнопочке состояние checked
            if (GetExpandOnClick(target))
            {
                target.IsChecked = true;
            }
        }

        private static void OnCollapseWhenIsVisiblePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // ReSharper disable once SuspiciousTypeConversion.Global
            ToggleButton textBox = (ToggleButton)dependencyObject;

            if (GetCollapseWhenIsVisible(textBox))
            {
                // WPF runs this callback only when the value actually changes, so pairing += on
                // true with -= on false keeps at most one handler on the button.
                textBox.IsVisibleChanged += ToggelButtonIsVisibleChangedHandler;
            }
            else
            {
                textBox.IsVisibleChanged -= ToggelButtonIsVisibleChangedHandler;
            }
        }

        private static void ToggelButtonIsVisibleChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            ToggleButton textBox = (ToggleButton)sender;
            // Only the transition to visible matters; hiding the button leaves IsChecked as it
            // was.
            if (textBox.IsVisible)
            {
                textBox.IsChecked = false;
            }
        }

        private static void OnExpandOnClickPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToggleButton element = (ToggleButton)d;

            // если свойство expand on click отключено - сбрасываем состояние checked
            if (!GetExpandOnClick(element))
            {
                element.IsChecked = false;
            }
        }
    }
}

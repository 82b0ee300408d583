/*
 * Attached FocusWhenIsVisible property. Setting it to true subscribes the element to
 * IsVisibleChanged, and each change to visible then calls Focus on the element. Setting it to
 * false removes the subscription.
 */
using System;
using System.Windows;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.AttachedServices
{
    public static class Focusable
    {
        public static readonly DependencyProperty FocusWhenIsVisibleProperty =
            DependencyProperty.RegisterAttached("FocusWhenIsVisible", typeof(bool), typeof(Focusable), new PropertyMetadata(false, FocusWhenIsVisiblePropertyChanged));

        /// <summary>
        /// The handler is added or removed according to the new value. Setting true on an element
        /// that is already visible does not focus it; focus comes only when the element next
        /// becomes visible.
        /// </summary>
        private static void FocusWhenIsVisiblePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var uiElement = (UIElement)dependencyObject;
            if (GetFocusWhenIsVisible(uiElement))
            {
                uiElement.IsVisibleChanged += UiElementIsVisibleChangedHandler;
            }
            else
            {
                uiElement.IsVisibleChanged -= UiElementIsVisibleChangedHandler;
            }
        }

        /// <summary>
        /// Runs on every visibility change but acts only when the element has become visible.
        /// Whether Focus succeeds is left to the element.
        /// </summary>
        private static void UiElementIsVisibleChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            var uiElement = (UIElement)sender;
            if (uiElement.IsVisible)
            {
                uiElement.Focus();
            }
        }


        public static bool GetFocusWhenIsVisible(UIElement uiElement)
        {
            if (uiElement == null)
            {
                throw new ArgumentNullException(nameof(uiElement));
            }

            return (bool)uiElement.GetValue(FocusWhenIsVisibleProperty);
        }

        public static void SetFocusWhenIsVisible(UIElement uiElement, bool value)
        {
            if (uiElement == null)
            {
                throw new ArgumentNullException(nameof(uiElement));
            }

            uiElement.SetValue(FocusWhenIsVisibleProperty, value.ToBoxedBool());
        }
    }
}

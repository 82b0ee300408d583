/*
 * Attached boolean that scrolls a ScrollViewer back to its home position each time it becomes
 * visible. Setting it to true subscribes the element to IsVisibleChanged, and setting it to false
 * unsubscribes. The change callback runs only when the value really changes, so each element holds
 * at most one subscription.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.Ui.AttachedServices
{
    public static class ScrollToHome
    {
        public static readonly DependencyProperty ScrollToHomeWhenIsVisibleProperty = DependencyProperty.RegisterAttached(
                 "ScrollHomeWhenIsVisible",
                 typeof(bool),
                 typeof(ScrollToHome),
                 new PropertyMetadata(false, ScrollToHomeWhenIsVisiblePropertyChanged));

        private static void ScrollToHomeWhenIsVisiblePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var uiElement = (UIElement)dependencyObject;
            if (GetScrollToHomeWhenIsVisible(uiElement))
            {
                uiElement.IsVisibleChanged += UiElementIsVisibleChangedHandler;
            }
            else
            {
                uiElement.IsVisibleChanged -= UiElementIsVisibleChangedHandler;
            }
        }

        /// <summary>
        /// The sender is cast to ScrollViewer, so the property must sit on a ScrollViewer even
        /// though the accessors take any UIElement, or the first visibility change throws. Hiding
        /// the viewer does not scroll it, and showing it does.
        /// </summary>
        private static void UiElementIsVisibleChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            if (scrollViewer.IsVisible)
            {
                scrollViewer.ScrollToHome();
            }
        }

        public static bool GetScrollToHomeWhenIsVisible(UIElement uiElement)
        {
            if (uiElement == null) throw new ArgumentNullException(nameof(uiElement));

            return (bool)uiElement.GetValue(ScrollToHomeWhenIsVisibleProperty);
        }

        public static void SetScrollToHomeWhenIsVisible(UIElement uiElement, bool value)
        {
            if (uiElement == null) throw new ArgumentNullException(nameof(uiElement));

            uiElement.SetValue(ScrollToHomeWhenIsVisibleProperty, value.ToBoxedBool());
        }
    }
}

/*
 * Attaches a boolean flag to a UI element that scrolls it back to the top each time it becomes
 * visible. Changing the flag subscribes or unsubscribes the visibility handler, which treats the
 * sender as a SurfaceScrollViewer and calls ScrollToHome only when it turns visible.
 */
using System;
using System.Windows;
using Microsoft.Surface.Presentation.Controls;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.AttachedServices
{
    /// <summary>
    /// Обеспечивает обязательный сброс на самый верх полосы прокрутки при каждом отображении на экране.
    /// </summary>
    public static class ScrollToHome
    {
        /// <summary>
        /// Defaults to false, so no handler is attached until the flag is set to true.
        /// </summary>
        public static readonly DependencyProperty ScrollToHomeWhenIsVisibleProperty =
            DependencyProperty.RegisterAttached("ScrollHomeWhenIsVisible",
                typeof(bool), typeof(ScrollToHome), new PropertyMetadata(false, ScrollToHomeWhenIsVisiblePropertyChanged));

        private static void ScrollToHomeWhenIsVisiblePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            var uiElement = (UIElement)dependencyObject;
            // The callback runs only on a real value change, so each switch to true adds the
            // handler once and each switch to false removes it.
            if (GetScrollToHomeWhenIsVisible(uiElement))
                uiElement.IsVisibleChanged += UiElementIsVisibleChangedHandler;
            else
                uiElement.IsVisibleChanged -= UiElementIsVisibleChangedHandler;
        }

        private static void UiElementIsVisibleChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            var surfaceScrollViewer = (SurfaceScrollViewer)sender;

            if (surfaceScrollViewer.IsVisible)
                surfaceScrollViewer.ScrollToHome();
        }

        public static bool GetScrollToHomeWhenIsVisible(UIElement uiElement)
        {
            if (uiElement == null)
                throw new ArgumentNullException("uiElement");

            return (bool)uiElement.GetValue(ScrollToHomeWhenIsVisibleProperty);
        }

        public static void SetScrollToHomeWhenIsVisible(UIElement uiElement, bool value)
        {
            if (uiElement == null)
                throw new ArgumentNullException("uiElement");

            uiElement.SetValue(ScrollToHomeWhenIsVisibleProperty, value.ToBoxedBool());
        }
    }
}

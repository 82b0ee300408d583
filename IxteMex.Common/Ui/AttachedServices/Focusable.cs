/*
 * Focuses an element each time it becomes visible, while its FocusWhenIsVisible attached property
 * is true. Setting the property to true subscribes a handler to the element's IsVisibleChanged
 * event, and setting it back to false removes that handler.
 */
using System;
using System.Windows;
using IxteMex.Common.Extensions;
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.AttachedServices {
    /// <summary>
    /// <para>Класс предоставляет для способность присоединяемым элементам автоматически получать фокус.</para>
    /// <para>Для доступа к прицепляемым свойствам подключаем пространство имен aps (Attached Services) <code>xmlns:aps="clr-namespace:IxteMex.Common.Ui.AttachedServices;assembly=IxteMex.Common.Ui"</code></para>
    /// </summary>
    [PublicAPI]
    public static class Focusable {
        /// <summary>
        /// Logical focus support
        /// </summary>
        public static readonly DependencyProperty FocusWhenIsVisibleProperty = DependencyProperty.RegisterAttached("FocusWhenIsVisible", typeof(bool), typeof(Focusable), new PropertyMetadata(false.ToBoxedBool(), FocusWhenIsVisiblePropertyChanged));

        /// <summary>
        /// The callback runs only when the value actually changes, so setting true twice adds one
        /// handler. The element must be a UIElement, or the cast throws InvalidCastException.
        /// </summary>
        private static void FocusWhenIsVisiblePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args) {
            var uiElement = (UIElement)dependencyObject;
            if (GetFocusWhenIsVisible(uiElement)) {
                uiElement.IsVisibleChanged += UiElementIsVisibleChangedHandler;
            } else {
                uiElement.IsVisibleChanged -= UiElementIsVisibleChangedHandler;
            }
        }

        private static void UiElementIsVisibleChangedHandler(object sender, DependencyPropertyChangedEventArgs e) {
            var uiElement = (UIElement)sender;
            // Only a change to visible focuses; an element already visible when the property is
            // set is not focused until it is hidden and shown again.
            if (uiElement.IsVisible) {
                // If the element cannot take focus, the call returns false and nothing changes.
                uiElement.Focus();
            }
        }
        
        /// <summary>
        /// Устанавливает состояние прицепляемого свойства <see cref="FocusWhenIsVisibleProperty"/>.
        /// </summary>
        public static void SetFocusWhenIsVisible(UIElement uiElement, bool value) {
            if (uiElement == null) {
                throw new ArgumentNullException(nameof(uiElement));
            }

            uiElement.SetValue(FocusWhenIsVisibleProperty, value.ToBoxedBool());
        }

        /// <summary>
        /// Возвращает состояние прицепляемого свойства <see cref="FocusWhenIsVisibleProperty"/>.
        /// </summary>
        public static bool GetFocusWhenIsVisible(UIElement uiElement) {
            if (uiElement == null) {
                throw new ArgumentNullException(nameof(uiElement));
            }

            // The default is false, so an element without the property set reads false.
            return (bool)uiElement.GetValue(FocusWhenIsVisibleProperty);
        }
    }
}

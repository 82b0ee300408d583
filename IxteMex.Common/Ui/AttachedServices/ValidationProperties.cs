/*
 * Attached boolean flag marking a FrameworkElement as valid or not; it defaults to true, so an
 * element never set reads as valid.
 */
using System;
using System.Windows;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.Ui.AttachedServices
{
    public static class ValidationProperties
    {
        public static readonly DependencyProperty IsValidProperty =
            DependencyProperty.RegisterAttached("IsValid", typeof (bool), typeof (ValidationProperties), new PropertyMetadata(true));

        public static void SetIsValid(FrameworkElement element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            // A null element is rejected; the value is passed through ToBoxedBool before being
            // stored.
            element.SetValue(IsValidProperty, value.ToBoxedBool());
        }

        public static bool GetIsValid(FrameworkElement element)
        {
            return (bool)element.GetValue(IsValidProperty);
        }
    }
}

/*
 * Attached bool IsValid for any FrameworkElement; it reads true when never set.
 */
using System;
using System.Windows;
using IxteMex.Common.Extensions;

namespace IxteMex.Common.AttachedServices
{
    public static class ValidationProperties
    {
        public static readonly DependencyProperty IsValidProperty =
            DependencyProperty.RegisterAttached("IsValid", typeof(bool), typeof(ValidationProperties), new PropertyMetadata(true));

        public static void SetIsValid(FrameworkElement element, bool value)
        {
            // Only the setter checks for null; GetIsValid on a null element fails with a
            // NullReferenceException.
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(IsValidProperty, value.ToBoxedBool());
        }

        public static bool GetIsValid(FrameworkElement element)
        {
            return (bool)element.GetValue(IsValidProperty);
        }
    }
}

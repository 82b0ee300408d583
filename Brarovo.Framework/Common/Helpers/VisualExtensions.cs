using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Brarovo.Framework.Common.Helpers
{
    /// <summary>
    /// Visual tree helpers of the front's controls.
    /// </summary>
    public static class VisualExtensions
    {
        /// <summary>
        /// Whether the control can take input now: it is shown and enabled. Events raised by a
        /// control that is not active are skipped.
        /// </summary>
        public static bool IsControlActive(this FrameworkElement element)
        {
            return element.IsVisible && element.IsEnabled;
        }

        /// <summary>
        /// The nearest ancestor of type T in the visual tree (the logical parent where there is
        /// no visual one), or null.
        /// </summary>
        public static T GetParent<T>(this DependencyObject element) where T : DependencyObject
        {
            var current = GetParentObject(element);
            while (current != null && !(current is T))
                current = GetParentObject(current);
            return (T)current;
        }

        /// <summary>The direct visual children of the element.</summary>
        public static IEnumerable<DependencyObject> GetChildren(this DependencyObject element)
        {
            var count = VisualTreeHelper.GetChildrenCount(element);
            for (var i = 0; i < count; i++)
                yield return VisualTreeHelper.GetChild(element, i);
        }

        /// <summary>
        /// The first visual descendant of type TChild (depth first, in child order) whose
        /// property holds the given value, or null.
        /// </summary>
        public static TChild FindChild<TChild, TValue>(this DependencyObject root, DependencyProperty property, TValue value)
            where TChild : DependencyObject
        {
            foreach (var child in root.GetChildren())
            {
                if (child is TChild match && Equals(match.GetValue(property), value))
                    return match;

                var found = child.FindChild<TChild, TValue>(property, value);
                if (found != null)
                    return found;
            }

            return null;
        }

        private static DependencyObject GetParentObject(DependencyObject element)
        {
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                var parent = VisualTreeHelper.GetParent(element);
                if (parent != null)
                    return parent;
            }

            return LogicalTreeHelper.GetParent(element);
        }
    }
}

/*
 * Orders objects ascending by one named property's value, read through the inherited
 * GetPropertyValue.
 */
using System;
using System.Collections;

namespace IxteMex.Common.AttachedServices
{
    /// <summary>
    /// Компарер для сортировки объектов по свойству по возрастанию.
    /// </summary>
    internal sealed class AscendingPropertyComparer : PropertyComparer, IComparer
    {
        public AscendingPropertyComparer(string propertyName) : base(propertyName) { }

        public int Compare(Object x, Object y)
        {
            var xProperty = GetPropertyValue(x);
            var yProperty = GetPropertyValue(y);

            // Equal values, two nulls included, give 0.
            if (Object.Equals(xProperty, yProperty))
            {
                return 0;
            }            
            // Nulls sort first: a null y gives 1 and a null x gives -1, so CompareTo runs only on
            // two non-null values.
            if (!(yProperty is ValueType) && (yProperty == null))
            {
                return 1;
            }            
            if (!(xProperty is ValueType) && (xProperty == null))
            {
                return -1;
            }            
            return xProperty.CompareTo(yProperty);
        }
    }
}

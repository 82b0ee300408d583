/*
 * Base for converters that turn a collection of granted permissions into a boxed bool. It
 * validates the bound value and the converter parameter, then a derived class's CheckPermission
 * decides.
 */
namespace IxteMex.Common.ValueConverters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Brarovo.Data;
    using IxteMex.Common.Extensions;

    [ValueConversion(typeof(ICollection<Permission>), typeof(bool), ParameterType = typeof(ICollection<Permission>))]
    internal abstract class PermissionsToBoolConverterBase : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue, as seen before a binding resolves, passes straight through. It is tested
            // before the null check, so it never throws.
            if (value == DependencyProperty.UnsetValue)
                return DependencyProperty.UnsetValue;

            if (value == null)
                throw new ArgumentNullException(@"value");

            if (parameter == null)
                throw new ArgumentNullException(@"parameter");

            if (!(value is ICollection<Permission>))
                throw new ArgumentException(string.Format("Invalid value type: '{0}'.", value.GetType()));

            // The permissions to check must come as the converter parameter, and that parameter
            // must also be an ICollection<Permission>.
            if (!(parameter is ICollection<Permission>))
                throw new ArgumentException(string.Format("Invalid parameter type: '{0}'.", parameter.GetType()));

            return CheckPermission((ICollection<Permission>)value, (ICollection<Permission>)parameter).ToBoxedBool();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Receives the bound collection as grantedPermissions and the parameter as
        /// checkedPermissions; both are non-null by the time this is called.
        /// </summary>
        protected abstract bool CheckPermission(ICollection<Permission> grantedPermissions, ICollection<Permission> checkedPermissions);
    }
}

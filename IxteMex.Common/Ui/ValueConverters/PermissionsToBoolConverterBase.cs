/*
 * Base for converters that turn a collection of granted permissions into a boxed bool, checking it
 * against a collection passed as the converter parameter. Derived classes supply the rule in
 * CheckPermission. Convert passes UnsetValue through unchanged and throws on null or wrongly typed
 * input before the rule is called.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Extensions;

#endregion

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Value converter для проверок прав доступа.
    /// </summary>
    [ValueConversion(typeof(ICollection<Permission>), typeof(bool), ParameterType = typeof(ICollection<Permission>))]
    internal abstract class PermissionsToBoolConverterBase : IValueConverter
    {
        public object Convert(
            [NotNull] object value,
            [NotNull] Type targetType,
            [NotNull] object parameter,
            [NotNull] CultureInfo culture)
        {
			var unsetValue = DependencyProperty.UnsetValue;

            // A binding that has not yet produced a value gives UnsetValue, which is returned as
            // is, so the target keeps its fallback instead of an exception being thrown.
            if (value == unsetValue)
            {
                return unsetValue;
            }

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            // Only the runtime type is checked here. Empty collections still reach
            // CheckPermission, which decides what they mean.
            if (!(value is ICollection<Permission>))
            {
                throw new ArgumentException($"Invalid value type: '{value.GetType()}'.");
            }

            if (!(parameter is ICollection<Permission>))
            {
                throw new ArgumentException($"Invalid parameter type: '{parameter.GetType()}'.");
            }

            return CheckPermission((ICollection<Permission>)value, (ICollection<Permission>)parameter).ToBoxedBool();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        protected abstract bool CheckPermission(ICollection<Permission> grantedPermissions, ICollection<Permission> checkedPermissions);
    }
}

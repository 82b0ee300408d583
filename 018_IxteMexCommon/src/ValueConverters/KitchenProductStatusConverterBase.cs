using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Extensions;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Базовый класс для значений конвертеров по статусу приготовления.
    /// </summary>
    internal abstract class KitchenProductStatusConverterBase<TKitchenResource> : IValueConverter
    {
        /// <summary>
        /// This suffix is appended after the status string, so together with the ConverterParameter
        /// it must form an existing resource key name.
        /// </summary>
        protected abstract string PropertyName { get; }

        #region IValueConverter members

        /// <summary>
        /// Конвертирует из <see cref="KitchenProductStatus"/> в отображаемое значение.
        /// </summary>
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The ConverterParameter must be a TKitchenResource value, because a missing or
            // differently typed parameter makes the cast throw. Its ToString() output becomes the
            // middle part of the key.
            var status = (KitchenProductStatus)value;
            var kitchenResource = (TKitchenResource)parameter;
            return KitchenResourceManager.GetResource("Kds" + $"{kitchenResource}" + "_" + status.GetStatusString() + PropertyName);
        }

        /// <summary>
        /// Обратное преобразование в <see cref="KitchenProductStatus"/> не поддерживается.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}

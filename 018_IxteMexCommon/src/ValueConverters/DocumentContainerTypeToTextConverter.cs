/*
 * Turns an inventory mode into its localized display name for a one-way binding. Weighing
 * containers, calculating items and counting containers each map to one
 * DocumentsCirculationLocalResources string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// The attribute declares InventoryMode as the source type, matching the cast in Convert.
    /// </summary>
    [ValueConversion(typeof (InventoryMode), typeof (String))]
    internal sealed class DocumentContainerTypeToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value makes this unboxing cast throw.
            var containerType = (InventoryMode) value;
            switch (containerType)
            {
                case InventoryMode.WeighContainers:
                    return DocumentsCirculationLocalResources.ContainerWeightingTypeName;
                case InventoryMode.CalculateItems:
                    return DocumentsCirculationLocalResources.UnitsCalculatingTypeName;
                case InventoryMode.CountContainers:
                    return DocumentsCirculationLocalResources.ContainersCountingTypeName;
                default:
                    // A mode without a resource throws instead of returning an empty label.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Converts an InventoryMode value into the localized name of its container type from
 * DocumentsCirculationLocalResources.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters {
	[ValueConversion(typeof(InventoryMode), typeof(string))]
	internal sealed class DocumentContainerTypeToTextConverter : IValueConverter {
		#region IValueConverter members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// Null cannot be unboxed to InventoryMode and throws here.
			var containerType = (InventoryMode)value;
			switch (containerType) {
				case InventoryMode.ContainerWeighting:
					return DocumentsCirculationLocalResources.ContainerWeightingTypeName;
				case InventoryMode.ContainersCounting:
					return DocumentsCirculationLocalResources.ContainersCountingTypeName;
				case InventoryMode.UnitsCalculating:
					return DocumentsCirculationLocalResources.UnitsCalculatingTypeName;
				default:
					// Modes other than the three listed throw, so a new InventoryMode member shows
					// up as an exception rather than as blank text.
					throw new ArgumentOutOfRangeException();
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

		#endregion
	}
}

#region

using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;
using IxteMex.Common.Ui.StandartComponents.Interfaces.MTree;

#endregion

namespace IxteMex.Common.Ui.ValueConverters
{
	/// <summary>
	/// Конвертер цвета фона элемента дерева.
	/// </summary>
	[ValueConversion(typeof(IProductTreeNodeModel), typeof(Brush))]
	internal sealed class ProductTreeBackColorConverter : IValueConverter
	{
		#region Implementation of IValueConverter

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		public object Convert(
			object value,
			Type targetType,
			object parameter,
			CultureInfo culture)
		{
			// The value must be a tree node model; the cast throws otherwise.
			var model = (IProductTreeNodeModel)value;
			// A colour set on the node always wins over the theme default.
			if (model.BackColor != null)
			{
				return model.BackColor;
			}
			// Product leaves use the block background and other nodes the theme background; the
			// cast gives both branches of the conditional one type.
			return model is IProductModel
				? ThemeManager.Block_Normal_Background
				: ThemeManager.ThemeBrush_Background;
		}

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <returns>
		/// A converted value. If the method returns null, the valid null value is used.
		/// </returns>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}

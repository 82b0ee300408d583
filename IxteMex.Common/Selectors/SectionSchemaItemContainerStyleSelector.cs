/*
 * Picks a container style for hall-schema elements from the type of the model's Source: shaped
 * items by their shape, marks as text, images as images, and tables by size and the section's
 * round-table setting. Anything unmatched gets null, including an item of an unhandled shape that
 * is nothing else.
 */
namespace IxteMex.Common.Selectors
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.Data;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

	/// <summary>
	/// Выбирает стиль для элементов основной формы, которые отображают элементы схемы зала.
	/// </summary>
	/// <remarks>Наследует от <see cref="StyleSelector"/>.</remarks>
	public sealed class SectionSchemaItemContainerStyleSelector : StyleSelector
	{
		/// <summary>
		/// The thresholds apply to a table's smaller side: below 80 is small, 140 or more is large,
		/// and anything between is medium.
		/// </summary>
		private const int largeTableSizeLimit = 140;
		private const int smallTableSizeLimit = 80;
		public Style RectangleStyle
		{
			get;
			set;
		}

		public Style EllipseStyle
		{
			get;
			set;
		}

		public Style TextStyle
		{
			get;
			set;
		}
		
		public Style TableSmallStyle
		{
			get;
			set;
		}

		public Style TableSmallRoundStyle
		{
			get;
			set;
		}

		public Style TableMediumStyle
		{
			get;
			set;
		}

		public Style TableMediumRoundStyle
		{
			get;
			set;
		}

		public Style TableLargeStyle
		{
			get;
			set;
		}

		public Style TableLargeRoundStyle
		{
			get;
			set;
		}

		public Style ImageStyle
		{
			get;
			set;
		}

		#region Public methods

		/// <inheritdoc/>
		public override Style SelectStyle(object item, DependencyObject container) {
			// The cast throws if the item is not an ISectionSchemaObjectModel.
			var model = (ISectionSchemaObjectModel)item;
			var schemaObject = model.Source;
			var schemaItem = schemaObject as IRestaurantSectionItem;
			if (schemaItem != null) {
				switch (schemaItem.Type)
				{
					case ItemType.RECATNGLE:
						return RectangleStyle;
					case ItemType.ROUND:
					case ItemType.OVAL:
						return EllipseStyle;
				}
			}
			if (schemaObject is IRestaurantSectionMark)
				return TextStyle;
			if (schemaObject is IRestaurantSectionImage)
				return ImageStyle;
			var table = schemaObject as IRestaurantSectionTable;
			if (table != null) {
				// Example: a 150×100 table has size 100, which is at least 80 and below 140, so it
				// gets a medium style.
				var size = Math.Min(table.Height, table.Width);
				// Whether a table style is round comes from the section's setting, not from the
				// table itself.
				var isRound = model.TableModel.Section.RestaurantSection.RoundTablesInSectionSchema;
				if (size < smallTableSizeLimit) {
					return isRound ? TableSmallRoundStyle : TableSmallStyle;
				}
				if (size >= largeTableSizeLimit) {
					return isRound ? TableLargeRoundStyle : TableLargeStyle;
				}
				return isRound ? TableMediumRoundStyle : TableMediumStyle;
			}
			return null;
		}

		#endregion
	}
}

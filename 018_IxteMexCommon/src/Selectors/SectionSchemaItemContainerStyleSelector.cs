/*
 * Chooses the container style for an item on a section schema from the kind of object it wraps.
 * Rectangles and ellipses get shape styles, marks get the text style and images the image style.
 * Tables get one of six styles: the size class comes from the table's smaller side, and the
 * section's round-tables flag picks the round or square variant.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;
// ReSharper disable once CheckNamespace
namespace IxteMex.Common.Selectors
{
	public sealed class SectionSchemaItemContainerStyleSelector : StyleSelector
	{
		public Style RectangleStyle { get; set; }
		public Style EllipseStyle { get; set; }
		public Style TextStyle { get; set; }
		public Style TableSmallStyle { get; set; }
		public Style TableSmallRoundStyle { get; set; }
		public Style TableMediumStyle { get; set; }
		public Style TableMediumRoundStyle { get; set; }
		public Style TableLargeStyle { get; set; }
		public Style TableLargeRoundStyle { get; set; }
		public Style ImageStyle { get; set; }

		public override Style SelectStyle(object item, DependencyObject container)
		{
			// Every item must implement ISectionSchemaObjectModel, or this cast throws.
			var viewItemWrapper = (ISectionSchemaObjectModel)item;
			var sectionItem = viewItemWrapper.Source;
			// A section item of any other shape type falls through to the checks below.
			var restaurantSectionItem = sectionItem as IRestaurantSectionItem;
			if (restaurantSectionItem != null)
			{
				if (restaurantSectionItem.Type == ItemType.Rectangle)
					return RectangleStyle;
				if (restaurantSectionItem.Type == ItemType.Ellipse)
					return EllipseStyle;
			}
			if (sectionItem is IRestaurantSectionMark)
				return TextStyle;
			if (sectionItem is IRestaurantSectionImage)
				return ImageStyle;
			var restaurantSectionTable = sectionItem as IRestaurantSectionTable;
			if (restaurantSectionTable != null)
			{
				// A 100×60 table gives 60, below 80, so small; 100×120 gives 100, so medium;
				// 150×200 gives 150, at least 140, so large.
				int minimalDimension = Math.Min(restaurantSectionTable.Height, restaurantSectionTable.Width);
				bool supportRoundTables = viewItemWrapper.TableModel.Section.RestaurantSection.RoundTablesInSectionSchema;
				if (minimalDimension < 80)
					return supportRoundTables ? TableSmallRoundStyle : TableSmallStyle;
				if (minimalDimension >= 140)
					return supportRoundTables ? TableLargeRoundStyle : TableLargeStyle;
				return supportRoundTables ? TableMediumRoundStyle : TableMediumStyle;
			}
			return null;
		}
	}
}

/*
 * Turns the mixed objects of a restaurant section layout into separate read-only lists of API
 * shapes: marks, images, tables, rectangles and ellipses. Each method filters the same input by
 * interface and, for plain items, by item type. It then copies position, depth, angle and size
 * across. Each method enumerates the input on its own, so a deferred sequence passed to several of
 * them is evaluated each time. ToList copies the results, so later changes to the source do not
 * show in them.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.View;

namespace IxteMex.Api.V5.Extensions
{
	internal static class RestaurantSectionItemExtensions
	{
		/// <summary>
		/// Objects that do not implement IRestaurantSectionMark are skipped. Font and color go
		/// through their own API converters.
		/// </summary>
		public static ReadOnlyCollection<RestaurantSectionMark> MarkElementsToApiMarkElements(this IEnumerable<IRestaurantSectionObject> items)
		{
			return items.OfType<IRestaurantSectionMark>()
				.Select(item => new RestaurantSectionMark(
					item.Text, item.Font.ToApiFont(), item.Color.ToApiColor(),
					item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList().AsReadOnly();
		}

		public static ReadOnlyCollection<RestaurantSectionImage> ImageElementsToApiImageElements(this IEnumerable<IRestaurantSectionObject> items)
		{
			// Each image is looked up by its ImageId in the saved images service. An image whose
			// lookup returns null is dropped, not emitted without a source, so the result can be
			// shorter than the number of image objects.
			return items
				.Select(item => new { item, restaurantSectionImage = item as IRestaurantSectionImage })
				.Where(a => a.restaurantSectionImage != null)
				.Select(a => new { a, imageSource = ServiceFactory.Instance.SavedImages.TryGetImageAsBase64(a.restaurantSectionImage.ImageId) })
				.Where(a => a.imageSource != null)
				.Select(a => new RestaurantSectionImage(a.imageSource, a.a.item.X, a.a.item.Y, a.a.item.Z, a.a.item.Angle, a.a.item.Width, a.a.item.Height))
				.ToList().AsReadOnly();
		}

		/// <summary>
		/// Each table is converted by the supplied Projector, so the table data follows that
		/// projector while the layout fields come from the section object.
		/// </summary>
		public static ReadOnlyCollection<RestaurantSectionTable> TableElementsToApiTableElements(this IEnumerable<IRestaurantSectionObject> items, Data.Projector projector)
		{
			// Tables whose underlying Table is flagged Deleted are left out of the result.
			return items.OfType<IRestaurantSectionTable>()
				.Where(rsTable => !rsTable.Table.Deleted)
				.Select(item => new RestaurantSectionTable(
					projector.CreateFrom(item.Table),
					item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList().AsReadOnly();
		}

		public static ReadOnlyCollection<RestaurantSectionRectangle> ItemElementsToApiRectangleElements(this IEnumerable<IRestaurantSectionObject> items)
		{
			// Only items whose Type is RECATNGLE become rectangles. OVAL items go to the ellipse
			// method, and items of any other type appear in neither list.
			return items.OfType<IRestaurantSectionItem>()
				.Where(item => item.Type == Brarovo.Data.ItemType.RECATNGLE)
				.Select(item => new RestaurantSectionRectangle(
					item.Color.ToApiColor(),
					item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList().AsReadOnly();
		}

		public static ReadOnlyCollection<RestaurantSectionEllipse> ItemElementsToApiEllipseElements(this IEnumerable<IRestaurantSectionObject> items)
		{
			// Same shape as the rectangle conversion, but selecting OVAL items.
			return items.OfType<IRestaurantSectionItem>()
				.Where(item => item.Type == Brarovo.Data.ItemType.OVAL)
				.Select(item => new RestaurantSectionEllipse(
					item.Color.ToApiColor(),
					item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList().AsReadOnly();
		}
	}
}

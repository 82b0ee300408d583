/*
 * Turns the mixed objects of a restaurant section into API view lists, one list per element kind:
 * marks, images, tables, rectangles and ellipses. Each method filters the same sequence by
 * interface type, so callers can pass the whole section to every method and each one keeps only
 * its own kind. Each result is built with ToList, so all filtering and lookups run once, when the
 * method is called.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMex.Api.V9.Data;
using RestaurantSectionMark = IxteMexApiV9::IxteMex.Api.Data.View.RestaurantSectionMark;
using RestaurantSectionImage = IxteMexApiV9::IxteMex.Api.Data.View.RestaurantSectionImage;
using RestaurantSectionTable = IxteMexApiV9::IxteMex.Api.Data.View.RestaurantSectionTable;

namespace IxteMex.Api.V9.Extensions {
	internal static class RestaurantSectionItemExtensions {
		/// <summary>
		/// Objects that are not IRestaurantSectionMark are skipped; font and color go through the
		/// API converters, and position, depth, angle and size are copied as they are.
		/// </summary>
		public static IReadOnlyList<RestaurantSectionMark> MarkElementsToApiMarkElements(
			this IEnumerable<IRestaurantSectionObject> items) {
			return
				items.OfType<IRestaurantSectionMark>()
					.Select(
						item =>
							new RestaurantSectionMark(item.Text, item.Font.ToApiFont(), item.Color.ToApiColor(), item.X, item.Y, item.Z, item.Angle, item.Width,
								item.Height)).ToList();
		}

		public static IReadOnlyList<RestaurantSectionImage> ImageElementsToApiImageElements(
			this IEnumerable<IRestaurantSectionObject> items) {
			// An image is kept only if its ImageId gives a non-null source from the saved images
			// service; an image whose source is missing is dropped without error, so the output
			// can be shorter than the number of images in the input.
			return
				items.Select(item => new {item, restaurantSectionImage = item as IRestaurantSectionImage})
					.Where(a => a.restaurantSectionImage != null)
					.Select(a => new {a, imageSource = ServiceFactory.Instance.SavedImages.TryGetImageSource(a.restaurantSectionImage.ImageId)})
					.Where(a => a.imageSource != null)
					.Select(
						a =>
							new RestaurantSectionImage(a.imageSource, a.a.item.X, a.a.item.Y, a.a.item.Z, a.a.item.Angle, a.a.item.Width, a.a.item.Height))
					.ToList();
		}

		public static IReadOnlyList<RestaurantSectionTable> TableElementsToApiTableElements(
			this IEnumerable<IRestaurantSectionObject> items, Projector projector) {
			return
				items.OfType<IRestaurantSectionTable>()
					.Where(rsTable => !rsTable.Table.Deleted)
					.Select(
						item =>
							new RestaurantSectionTable(projector.CreateFrom(item.Table), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height))
					.ToList();
		}

		public static IReadOnlyList<RestaurantSectionRectangle> ItemElementsToApiRectangleElements(
			this IEnumerable<IRestaurantSectionObject> items) {
			return items
				.OfType<IRestaurantSectionItem>()
				.Where(item => item.Type == ItemType.RECATNGLE)
				.Select(
					item =>
						new RestaurantSectionRectangle(item.Color.ToApiColor(), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height))
				.ToList();
		}

		public static IReadOnlyList<RestaurantSectionEllipse> ItemElementsToApiEllipseElements(
			this IEnumerable<IRestaurantSectionObject> items) {
			return items
				.OfType<IRestaurantSectionItem>()
				.Where(item => item.Type == ItemType.OVAL)
				.Select(
					item =>
						new RestaurantSectionEllipse(item.Color.ToApiColor(), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height))
				.ToList();
		}
	}
}

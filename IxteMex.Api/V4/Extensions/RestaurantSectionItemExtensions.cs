extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV4::IxteMex.Api.V4.Data.View;

namespace IxteMex.Api.V4.Extensions
{
	/// <summary>
	/// The section schema's elements by kind, as V5's converters do it (V4's Projector calls them;
	/// the tables, which need the Projector, are projected there).
	/// </summary>
	internal static class RestaurantSectionItemExtensions
	{
		public static ReadOnlyCollection<RestaurantSectionMark> MarkElementsToApiMarkElements(this IEnumerable<IRestaurantSectionObject> items)
		{
			return items.OfType<IRestaurantSectionMark>()
				.Select(item => new RestaurantSectionMark(
					item.Text, item.Font.ToApiFont(), item.Color.ToApiColor(),
					item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList().AsReadOnly();
		}

		/// <summary>
		/// An image whose saved image the service doesn't return is left out.
		/// </summary>
		public static ReadOnlyCollection<RestaurantSectionImage> ImageElementsToApiImageElements(this IEnumerable<IRestaurantSectionObject> items)
		{
			return items.OfType<IRestaurantSectionImage>()
				.Select(item => new { item, imageSource = ServiceFactory.Instance.SavedImages.TryGetImageAsBase64(item.ImageId) })
				.Where(a => a.imageSource != null)
				.Select(a => new RestaurantSectionImage(a.imageSource, a.item.X, a.item.Y, a.item.Z, a.item.Angle, a.item.Width, a.item.Height))
				.ToList().AsReadOnly();
		}

		public static ReadOnlyCollection<RestaurantSectionRectangle> ItemElementsToApiRectangleElements(this IEnumerable<IRestaurantSectionObject> items)
		{
			return items.OfType<IRestaurantSectionItem>()
				.Where(item => item.Type == Brarovo.Data.ItemType.RECATNGLE)
				.Select(item => new RestaurantSectionRectangle(
					item.Color.ToApiColor(),
					item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList().AsReadOnly();
		}

		public static ReadOnlyCollection<RestaurantSectionEllipse> ItemElementsToApiEllipseElements(this IEnumerable<IRestaurantSectionObject> items)
		{
			return items.OfType<IRestaurantSectionItem>()
				.Where(item => item.Type == Brarovo.Data.ItemType.OVAL)
				.Select(item => new RestaurantSectionEllipse(
					item.Color.ToApiColor(),
					item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList().AsReadOnly();
		}
	}
}

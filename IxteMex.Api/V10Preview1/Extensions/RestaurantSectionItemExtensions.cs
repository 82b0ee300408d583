extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.V10Preview1.Data;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// класс-хелпер с методами коверсии старых объектов в новые для схемы зала
	/// </summary>
	internal static class RestaurantSectionItemExtensions
	{
		/// <summary>
		/// перобразование из списка IRestaurantSectionObject (конвертацию производит поэтапно каждый метод) в список с элементами типа RestaurantSectionMark
		/// </summary>
		/// <param name="items"></param>
		/// <returns></returns>
		public static IReadOnlyList<RestaurantSectionMark> MarkElementsToApiMarkElements(this IEnumerable< IRestaurantSectionObject> items)
		{
			// Only elements implementing IRestaurantSectionMark are kept; everything else in the
			// list is skipped silently. Each mark keeps its text, font and color along with the
			// position, depth, angle and size.
			return items.OfType<IRestaurantSectionMark>().Select(item => new RestaurantSectionMark(item.Text, item.Font.ToApiFont(), item.Color.ToApiColor(), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList();
		}

		/// <summary>
		/// перобразование из списка IRestaurantSectionObject (конвертацию производит поэтапно каждый метод) в список с элементами типа RestaurantSectionImage
		/// </summary>
		/// <param name="items"></param>
		/// <returns></returns>
		public static IReadOnlyList<RestaurantSectionImage> ImageElementsToApiImageElements(this IEnumerable< IRestaurantSectionObject> items)
		{

		    // An image element whose ImageId has no saved source is dropped rather than passed on
		    // with a null source. So the result can be shorter than the number of images in the
		    // input, and it is empty when no image resolves.
		    return items.Select(item => new {item, restaurantSectionImage = item as IRestaurantSectionImage})
		        .Where(a => a.restaurantSectionImage != null)
		        .Select(
		            a => new
		            {
		                a.item,
		                a.restaurantSectionImage,
		                imageSource = ServiceFactory.Instance.SavedImages.TryGetImageSource(a.restaurantSectionImage.ImageId)
		            })
		        .Where(a => a.imageSource != null)
		        .Select(a => new RestaurantSectionImage(a.imageSource, a.item.X, a.item.Y, a.item.Z, a.item.Angle, a.item.Width, a.item.Height)).ToList();
		}

		/// <summary>
		/// перобразование из списка IRestaurantSectionObject (конвертацию производит поэтапно каждый метод) в список с элементами типа RestaurantSectionTable
		/// </summary>
		/// <param name="items"></param>
		/// <param name="projector"></param>
		/// <returns></returns>
		public static IReadOnlyList<RestaurantSectionTable> TableElementsToApiTableElements(this IEnumerable<IRestaurantSectionObject> items, Projector projector)
		{
			// Tables flagged Deleted are left out of the layout. Each remaining table is turned
			// into its API object by the projector passed in, which must not be null whenever any
			// table is present.
			return items.OfType<IRestaurantSectionTable>().Where(rsTable => !rsTable.Table.Deleted).Select(item => new RestaurantSectionTable(projector.CreateFrom(item.Table), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList();
		}

		/// <summary>
		/// перобразование из списка IRestaurantSectionObject (конвертацию производит поэтапно каждый метод) в список с элементами типа RestaurantSectionRectangle
		/// </summary>
		/// <param name="items"></param>
		/// <returns></returns>
		public static IReadOnlyList<RestaurantSectionRectangle> ItemElementsToApiRectangleElements(this IEnumerable<IRestaurantSectionObject> items)
		{
			// Only items of ItemType.Rectangle are kept here; ellipses of the same interface go
			// through the method below, so each item lands in at most one list.
			return items.OfType<IRestaurantSectionItem>().Where(item => item.Type == Brarovo.Data.ItemType.RECATNGLE).Select(item => new RestaurantSectionRectangle(item.Color.ToApiColor(), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList();
		}

		/// <summary>
		/// перобразование из списка IRestaurantSectionObject (конвертацию производит поэтапно каждый метод) в список с элементами типа RestaurantSectionEllipse
		/// </summary>
		/// <param name="items"></param>
		/// <returns></returns>
		public static IReadOnlyList<RestaurantSectionEllipse> ItemElementsToApiEllipseElements(this IEnumerable<IRestaurantSectionObject> items)
		{
			// Only items of ItemType.Ellipse are kept, which mirrors the rectangle filter above.
			return items.OfType<IRestaurantSectionItem>().Where(item => item.Type == Brarovo.Data.ItemType.OVAL).Select(item => new RestaurantSectionEllipse(item.Color.ToApiColor(), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList();
		}
	}
}

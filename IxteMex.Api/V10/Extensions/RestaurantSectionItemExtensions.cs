/*
 * Splits a restaurant section's mixed object list into separate API lists, one per element kind.
 * Each method filters the same sequence by interface or item type and copies position, depth,
 * angle and size into a view object. Every method materializes its result with ToList, so each
 * returned list is a snapshot taken at call time. An object of a kind none of the methods handles
 * appears in no list.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.V10.Data;

namespace IxteMex.Api.V10.Extensions
{
    internal static class RestaurantSectionItemExtensions
    {
        public static IReadOnlyList<Api.Data.View.RestaurantSectionMark> MarkElementsToApiMarkElements(this IEnumerable<IRestaurantSectionObject> items)
        {
            return items.OfType<IRestaurantSectionMark>().Select(item => new Api.Data.View.RestaurantSectionMark(item.Text, item.Font.ToApiFont(), item.Color.ToApiColor(), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList();
        }

        public static IReadOnlyList<Api.Data.View.RestaurantSectionImage> ImageElementsToApiImageElements(this IEnumerable<IRestaurantSectionObject> items)
        {
            // Objects that are not images are dropped first, then each image id is looked up
            // through the shared saved-images service; an image whose lookup returns null is left
            // out rather than raising an error.
            return items.Select(item => new {item, restaurantSectionImage = item as IRestaurantSectionImage})
                        .Where(a => a.restaurantSectionImage != null)
                        .Select(a => new {a, imageSource = ServiceFactory.Instance.SavedImages.TryGetImageSource(a.restaurantSectionImage.ImageId)})
                        .Where(a => a.imageSource != null)
                        .Select(a => new Api.Data.View.RestaurantSectionImage(a.imageSource, a.a.item.X, a.a.item.Y, a.a.item.Z, a.a.item.Angle, a.a.item.Width, a.a.item.Height)).ToList();
        }

        public static IReadOnlyList<Api.Data.View.RestaurantSectionTable> TableElementsToApiTableElements(this IEnumerable<IRestaurantSectionObject> items, Projector projector)
        {
            // Tables flagged as deleted are skipped, and the rest go through the caller's
            // projector to build the API table.
            return items.OfType<IRestaurantSectionTable>()
                .Where(rsTable => !rsTable.Table.Deleted)
                .Select(item => new Api.Data.View.RestaurantSectionTable(
                    projector.CreateFrom(item.Table), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height))
                .ToList();
        }

        public static IReadOnlyList<Api.Data.View.RestaurantSectionRectangle> ItemElementsToApiRectangleElements(this IEnumerable<IRestaurantSectionObject> items)
        {
            // Only items of the rectangle item type qualify; the next method takes ellipses from
            // the same items by the oval type.
            return items.OfType<IRestaurantSectionItem>().Where(item => item.Type == Brarovo.Data.ItemType.RECATNGLE).Select(item => new Api.Data.View.RestaurantSectionRectangle(item.Color.ToApiColor(), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList();
        }

        public static IReadOnlyList<Api.Data.View.RestaurantSectionEllipse> ItemElementsToApiEllipseElements(this IEnumerable<IRestaurantSectionObject> items)
        {
            return items.OfType<IRestaurantSectionItem>().Where(item => item.Type == Brarovo.Data.ItemType.OVAL).Select(item => new Api.Data.View.RestaurantSectionEllipse(item.Color.ToApiColor(), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList();
        }
    }
}

/*
 * Turns a mixed collection of restaurant section objects into the API's view elements, with one
 * method per element kind. Each method filters the input by interface or item type, copies the
 * shared geometry (X, Y, Z, Angle, Width, Height) and adds the data specific to that kind. Each
 * keeps input order and returns a materialized list. Images also need a lookup in the shared saved
 * images store, and tables need a projector supplied by the caller.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;

using CashServerData = Brarovo.CashServer.Services.Data;
using ApiData = IxteMexApiV10::IxteMex.Api.Data;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    static class RestaurantSectionItemExtensions
    {
        /// <summary>
        /// Converts collection of IRestaurantSectionMark to Api RestaurantSectionMark elements
        /// </summary>
        public static IReadOnlyList<ApiData.View.RestaurantSectionMark> MarkElementsToApiMarkElements(this IEnumerable<CashServerData.IRestaurantSectionObject> items)
        {
            // OfType keeps only marks and drops every other object; a null collection throws from
            // LINQ rather than yielding an empty list.
            return items.OfType<CashServerData.IRestaurantSectionMark>().Select(
                item => new ApiData.View.RestaurantSectionMark(
                            item.Text,
                            item.Font.ToApiFont(),
                            item.Color.ToApiColor(),
                            item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList();
        }

        /// <summary>
        /// Converts collection of IRestaurantSectionObject to Api RestaurantSectionImage elements
        /// </summary>
        public static IReadOnlyList<ApiData.View.RestaurantSectionImage> ImageElementsToApiImageElements(this IEnumerable<CashServerData.IRestaurantSectionObject> items)
        {
            // Each image is paired with its source from the saved images store. When
            // TryGetImageSource returns null, the image is dropped silently, so the result can
            // hold fewer images than the input. The lookups run during ToList, once per image.
            return items.Select(item => new { item, restaurantSectionImage = item as CashServerData.IRestaurantSectionImage })
                        .Where(a => a.restaurantSectionImage != null)
                        .Select(a => new { a, imageSource = ServiceFactory.Instance.SavedImages.TryGetImageSource(a.restaurantSectionImage.ImageId) })
                        .Where(a => a.imageSource != null)
                        .Select(a => new ApiData.View.RestaurantSectionImage(a.imageSource, a.a.item.X, a.a.item.Y, a.a.item.Z, a.a.item.Angle, a.a.item.Width, a.a.item.Height))
                        .ToList();
        }

        /// <summary>
        /// Converts collection of IRestaurantSectionTable to Api RestaurantSectionTable elements
        /// </summary>
        public static IReadOnlyList<ApiData.View.RestaurantSectionTable> TableElementsToApiTableElements(this IEnumerable<CashServerData.IRestaurantSectionObject> items, V10Preview2.Data.Projector projector)
        {
            // Tables marked Deleted are skipped before projection, so the projector never sees
            // them; the projector builds the API table data from the server table.
            return items.OfType<CashServerData.IRestaurantSectionTable>()
                .Where(rsTable => !rsTable.Table.Deleted)
                .Select(item =>
                    new ApiData.View.RestaurantSectionTable(
                        projector.CreateFrom(item.Table),
                        item.X,
                        item.Y,
                        item.Z,
                        item.Angle,
                        item.Width,
                        item.Height)).ToList();
        }

        /// <summary>
        /// Converts collection of IRestaurantSectionObject to Api RestaurantSectionRectangle elements
        /// </summary>
        public static IReadOnlyList<ApiData.View.RestaurantSectionRectangle> ItemElementsToApiRectangleElements(this IEnumerable<CashServerData.IRestaurantSectionObject> items)
        {
            // Only items whose Type is RECATNGLE become rectangles; items of other types, such as
            // OVAL, are left to the ellipse conversion below.
            return items.OfType<CashServerData.IRestaurantSectionItem>().Where(item => item.Type == Brarovo.Data.ItemType.RECATNGLE).Select(
                item => new ApiData.View.RestaurantSectionRectangle(
                            item.Color.ToApiColor(),
                            item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList();
        }

        /// <summary>
        /// Converts collection of IRestaurantSectionObject to Api RestaurantSectionEllipse elements
        /// </summary>
        public static IReadOnlyList<ApiData.View.RestaurantSectionEllipse> ItemElementsToApiEllipseElements(this IEnumerable<CashServerData.IRestaurantSectionObject> items)
        {
            // Works the same way as the rectangle conversion but is keyed on OVAL; an item of any
            // other type yields nothing here.
            return items.OfType<CashServerData.IRestaurantSectionItem>().Where(item => item.Type == Brarovo.Data.ItemType.OVAL).Select(
                item => new ApiData.View.RestaurantSectionEllipse(
                            item.Color.ToApiColor(),
                            item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList();
        }
    }
}

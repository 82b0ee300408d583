/*
 * Converts a section's mixed collection of layout objects into separate API view lists, one per
 * kind of element: text marks, images, tables, rectangles and ellipses. Each method scans the same
 * input on its own, keeps only its kind by interface or item type, and copies position, depth,
 * angle and size into the API object. Each result is built with ToList, so it is a snapshot of the
 * input at call time. Image conversion also looks up the saved-images service, and table
 * conversion needs a Projector from the caller.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;
using System.Linq;

using IxteMexApiV8::IxteMex.Api.Data.View;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using IxteMex.Api.V8.Data;
using IxteMex.Common.Extensions;

namespace IxteMex.Api.V8.Extensions {
    using RestaurantSectionMark = IxteMexApiV8::IxteMex.Api.Data.View.RestaurantSectionMark;
    using RestaurantSectionImage = IxteMexApiV8::IxteMex.Api.Data.View.RestaurantSectionImage;
    using RestaurantSectionTable = IxteMexApiV8::IxteMex.Api.Data.View.RestaurantSectionTable;
    internal static class RestaurantSectionItemExtensions {
        /// <summary>
        /// Text objects are picked by the IRestaurantSectionMark interface, with font and color
        /// converted to their API and System forms. Objects of any other kind are ignored, so an
        /// empty or mark-free input gives an empty list.
        /// </summary>
        public static IReadOnlyList<RestaurantSectionMark> MarkElementsToApiMarkElements( this IEnumerable<IRestaurantSectionObject> items ) {
            return items
                .OfType<IRestaurantSectionMark>()
                .Select( item => new RestaurantSectionMark( item.Text, item.Font.ToApiFont(), item.Color.ToSystemColor(), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height ) )
                .ToList();
        }

        /// <summary>
        /// Images whose ImageId gets no source from
        /// ServiceFactory.Instance.SavedImages.TryGetImageSource are dropped without notice. The
        /// result can therefore be shorter than the number of image objects, and one lookup runs
        /// per image when ToList forces the query.
        /// </summary>
        public static IReadOnlyList<RestaurantSectionImage> ImageElementsToApiImageElements( this IEnumerable<IRestaurantSectionObject> items ) {
            return items
                .Select( item => new { item, restaurantSectionImage = item as IRestaurantSectionImage } )
                .Where( a => a.restaurantSectionImage != null )
                .Select( a => new { a, imageSource = ServiceFactory.Instance.SavedImages.TryGetImageSource( a.restaurantSectionImage.ImageId ) } )
                .Where ( a => a.imageSource != null )
                .Select( a => new RestaurantSectionImage( a.imageSource, a.a.item.X, a.a.item.Y, a.a.item.Z, a.a.item.Angle, a.a.item.Width, a.a.item.Height ) )
                .ToList();
        }

        /// <summary>
        /// Tables whose underlying Table is marked Deleted are skipped. The projector turns each
        /// remaining Table into its API form, so it must be usable whenever the input holds a table
        /// that is not deleted.
        /// </summary>
        public static IReadOnlyList<RestaurantSectionTable> TableElementsToApiTableElements( this IEnumerable<IRestaurantSectionObject> items, Projector projector ) {
            return items
                .OfType<IRestaurantSectionTable>()
                .Where( rsTable => !rsTable.Table.Deleted )
                .Select( item => new RestaurantSectionTable( projector.CreateFrom( item.Table ), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height ) )
                .ToList();
        }

        /// <summary>
        /// Only items whose Type is RECATNGLE are taken here. Items of type OVAL are left for the
        /// ellipse converter, and other item types appear in neither list.
        /// </summary>
        public static IReadOnlyList<RestaurantSectionRectangle> ItemElementsToApiRectangleElements( this IEnumerable<IRestaurantSectionObject> items ) {
            return items
                .OfType<IRestaurantSectionItem>()
                .Where( item => item.Type == ItemType.RECATNGLE )
                .Select( item => new RestaurantSectionRectangle( item.Color.ToSystemColor(), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height ) )
                .ToList();
        }

        /// <summary>
        /// Only items whose type is OVAL are taken; rectangles are handled by the rectangle
        /// converter.
        /// </summary>
        public static IReadOnlyList<RestaurantSectionEllipse> ItemElementsToApiEllipseElements( this IEnumerable<IRestaurantSectionObject> items ) {
            return items
                .OfType<IRestaurantSectionItem>()
                .Where( item => item.Type == ItemType.OVAL )
                .Select( item => new RestaurantSectionEllipse( item.Color.ToSystemColor(), item.X, item.Y, item.Z, item.Angle, item.Width, item.Height ) )
                .ToList();
        }
    }
}

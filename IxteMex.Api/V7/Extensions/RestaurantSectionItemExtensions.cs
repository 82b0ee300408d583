/*
 * Projects the mixed objects of a restaurant section into separate V7 API lists of marks, images,
 * tables, rectangles and ellipses. Each method picks its own kind out of the same sequence, copies
 * position, depth, angle and size unchanged, and converts only the data specific to that kind.
 * ToList runs the filtering, and any lookups or projections, once at call time.
 */
extern alias IxteMexApiV7;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.V7.Data;
using IxteMex.Common.Extensions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Extensions
{
  internal static class RestaurantSectionItemExtensions
  {
    public static IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.View.RestaurantSectionMark> MarkElementsToApiMarkElements(this IEnumerable<IRestaurantSectionObject> items)
    {
      return items.OfType<IRestaurantSectionMark>().Select(item => new IxteMexApiV7::IxteMex.Api.Data.View.RestaurantSectionMark(
        item.Text,
        item.Font.ToApiFont(),
        item.Color.ToSystemColor(),
        item.X, item.Y, item.Z, item.Angle, item.Width, item.Height)).ToList();
    }

    public static IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.View.RestaurantSectionImage> ImageElementsToApiImageElements(this IEnumerable<IRestaurantSectionObject> items)
    {
      // An image is kept only if its id resolves through the shared saved-images service; when
      // that lookup returns null the image is dropped silently rather than sent without a picture.
      return items.Select(item => new {item, restaurantSectionImage = item as IRestaurantSectionImage})
                  .Where(a => a.restaurantSectionImage != null)
                  .Select(a => new {a, imageSource = ServiceFactory.Instance.SavedImages.TryGetImageSource(a.restaurantSectionImage.ImageId)})
                  .Where(a => a.imageSource != null)
                  .Select(a =>
                    new IxteMexApiV7::IxteMex.Api.Data.View.RestaurantSectionImage(
                      a.imageSource,
                      a.a.item.X, a.a.item.Y, a.a.item.Z, a.a.item.Angle, a.a.item.Width, a.a.item.Height)).ToList();
    }

    /// <summary>
    /// The projector is called for every table that is not deleted, so it must not be null whenever
    /// the sequence holds such a table.
    /// </summary>
    public static IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.View.RestaurantSectionTable> TableElementsToApiTableElements(this IEnumerable<IRestaurantSectionObject> items, Projector projector)
    {
      // Tables flagged Deleted are filtered out before the projector builds their API form, so the
      // projector never receives them.
      return items.OfType<IRestaurantSectionTable>()
                  .Where(rsTable => !rsTable.Table.Deleted)
                  .Select(item => new IxteMexApiV7::IxteMex.Api.Data.View.RestaurantSectionTable(
                    projector.CreateFrom(item.Table),
                    item.X, item.Y, item.Z, item.Angle, item.Width, item.Height))
                  .ToList();
    }

    public static IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.View.RestaurantSectionRectangle> ItemElementsToApiRectangleElements(this IEnumerable<IRestaurantSectionObject> items)
    {
      // Rectangles and ellipses share one server interface and differ only by Type; an item of any
      // other type lands in neither list.
      return items.OfType<IRestaurantSectionItem>()
                  .Where(item => item.Type == Brarovo.Data.ItemType.RECATNGLE)
                  .Select(item => new IxteMexApiV7::IxteMex.Api.Data.View.RestaurantSectionRectangle(
                    item.Color.ToSystemColor(),
                    item.X, item.Y, item.Z, item.Angle, item.Width, item.Height))
                  .ToList();
    }

    public static IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.View.RestaurantSectionEllipse> ItemElementsToApiEllipseElements(this IEnumerable<IRestaurantSectionObject> items)
    {
      return items.OfType<IRestaurantSectionItem>()
                  .Where(item => item.Type == Brarovo.Data.ItemType.OVAL)
                  .Select(item => new IxteMexApiV7::IxteMex.Api.Data.View.RestaurantSectionEllipse(
                    item.Color.ToSystemColor(),
                    item.X, item.Y, item.Z, item.Angle, item.Width, item.Height))
                  .ToList();
    }
  }
}

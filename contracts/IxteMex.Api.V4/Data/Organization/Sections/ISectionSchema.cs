using System.Collections.ObjectModel;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.View;

namespace IxteMex.Api.V4.Data.Organization.Sections
{
    /// <summary>
    /// ISectionSchema of plug-in API V4 (implemented by SectionSchema).
    /// </summary>
    public interface ISectionSchema : IEntity
    {
        int Width { get; }
        int Height { get; }
        ReadOnlyCollection<RestaurantSectionMark> MarkElements { get; }
        ReadOnlyCollection<RestaurantSectionImage> ImageElements { get; }
        ReadOnlyCollection<RestaurantSectionTable> TableElements { get; }
        ReadOnlyCollection<RestaurantSectionRectangle> RectangleElements { get; }
        ReadOnlyCollection<RestaurantSectionEllipse> EllipseElements { get; }
    }
}

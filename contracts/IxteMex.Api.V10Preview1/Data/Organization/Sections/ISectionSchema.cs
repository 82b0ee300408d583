using System.Collections.Generic;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.Data.Organization.Sections
{
    public interface ISectionSchema
    {
        int Width { get; }
        int Height { get; }
        IReadOnlyList<RestaurantSectionMark> MarkElements { get; }
        IReadOnlyList<RestaurantSectionImage> ImageElements { get; }
        IReadOnlyList<RestaurantSectionTable> TableElements { get; }
        IReadOnlyList<RestaurantSectionRectangle> RectangleElements { get; }
        IReadOnlyList<RestaurantSectionEllipse> EllipseElements { get; }
        int Version { get; }
    }
}

using System.Collections.Generic;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.Data.Organization.Sections
{
    public interface ISectionSchema
    {
        IReadOnlyList<RestaurantSectionEllipse> EllipseElements { get; }
        int Height { get; }
        IReadOnlyList<RestaurantSectionImage> ImageElements { get; }
        IReadOnlyList<RestaurantSectionMark> MarkElements { get; }
        IReadOnlyList<RestaurantSectionRectangle> RectangleElements { get; }
        IReadOnlyList<RestaurantSectionTable> TableElements { get; }
        int Version { get; }
        int Width { get; }
    }
}

using System.Collections.Generic;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.Data.Organization.Sections
{
    /// <summary>
    /// ISectionSchema of plug-in API V6 (implemented by SectionSchema).
    /// </summary>
    public interface ISectionSchema : IEntity
    {
        int Width { get; }
        int Height { get; }
        IReadOnlyList<RestaurantSectionMark> MarkElements { get; }
        IReadOnlyList<RestaurantSectionImage> ImageElements { get; }
        IReadOnlyList<RestaurantSectionTable> TableElements { get; }
        IReadOnlyList<RestaurantSectionRectangle> RectangleElements { get; }
        IReadOnlyList<RestaurantSectionEllipse> EllipseElements { get; }
    }
}

using System.Collections.ObjectModel;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.View;

namespace IxteMex.Api.V5.Data.Organization.Sections
{
    /// <summary>
    /// ISectionSchema of plug-in API V5 (implemented by SectionSchema).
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

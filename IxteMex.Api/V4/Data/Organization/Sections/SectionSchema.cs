/*
 * Describes the default layout of a restaurant section: its width and height plus five read-only
 * collections of placed elements (marks, images, tables, rectangles and ellipses). The public
 * constructor sets only the identity, so the collections stay null until they are assigned.
 * Serialization writes the identifier, both dimensions and the five collections under string keys,
 * and the private constructor reads them back by the same keys.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
namespace IxteMex.Api.V4.Data.Organization.Sections
{
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    using IxteMexApiV4::IxteMex.Api.V4.Data.View;

    /// <summary>
    ///     Модель представления зала по умолчанию.
    /// </summary>
    [Serializable]
    internal sealed class SectionSchema : Api.Data.Entity, ISectionSchema, ISerializable
    {
        public SectionSchema(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// Width and Height are plain ints with no range check, so zero or negative sizes are
        /// stored as given.
        /// </summary>
        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// The setter replaces the whole collection; ReadOnlyCollection blocks changes through this
        /// reference, but the list it wraps can still be changed by any code that holds that list.
        /// </summary>
        public ReadOnlyCollection<RestaurantSectionMark> MarkElements { get; set; }
        
        public ReadOnlyCollection<RestaurantSectionImage> ImageElements { get; set; }

        public ReadOnlyCollection<RestaurantSectionTable> TableElements { get; set; }
        
        public ReadOnlyCollection<RestaurantSectionRectangle> RectangleElements { get; set; }
        
        public ReadOnlyCollection<RestaurantSectionEllipse> EllipseElements { get; set; }

        private SectionSchema(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Width = (int)info.GetValue("Width", typeof(int));
            Height = (int)info.GetValue("Height", typeof(int));
            // Each collection is read back as the same ReadOnlyCollection type it was written as,
            // and a collection that was null when written comes back null.
            MarkElements = (ReadOnlyCollection<RestaurantSectionMark>)info.GetValue("MarkElements", typeof(ReadOnlyCollection<RestaurantSectionMark>));
            ImageElements = (ReadOnlyCollection<RestaurantSectionImage>)info.GetValue("ImageElements", typeof(ReadOnlyCollection<RestaurantSectionImage>));
            TableElements = (ReadOnlyCollection<RestaurantSectionTable>)info.GetValue("TableElements", typeof(ReadOnlyCollection<RestaurantSectionTable>));
            RectangleElements = (ReadOnlyCollection<RestaurantSectionRectangle>)info.GetValue("RectangleElements", typeof(ReadOnlyCollection<RestaurantSectionRectangle>));
            EllipseElements = (ReadOnlyCollection<RestaurantSectionEllipse>)info.GetValue("EllipseElements", typeof(ReadOnlyCollection<RestaurantSectionEllipse>));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Width", Width);
            info.AddValue("Height", Height);
            info.AddValue("MarkElements", MarkElements);
            info.AddValue("ImageElements", ImageElements);
            info.AddValue("TableElements", TableElements);
            info.AddValue("RectangleElements", RectangleElements);
            info.AddValue("EllipseElements", EllipseElements);
        }
    }
}

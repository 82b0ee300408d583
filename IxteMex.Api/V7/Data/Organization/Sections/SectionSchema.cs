/*
 * Carries a section's drawing layout: width and height, lists of placed marks, images, tables,
 * rectangles and ellipses, and an integer version. It has no Id and no base class, so
 * serialization writes and reads eight keys, each named with nameof after its property.
 * GetObjectData and the private constructor must stay paired key for key, since GetValue throws on
 * a missing name.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.View;

namespace IxteMex.Api.V7.Data.Organization.Sections
{
    [Serializable]
    sealed class SectionSchema : ISectionSchema, ISerializable
    {
        public SectionSchema()
        {
        }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// The element lists have internal setters, so code outside this assembly can't replace
        /// them. Each list and the elements in it must be serializable for GetObjectData to
        /// succeed.
        /// </summary>
        public IReadOnlyList<RestaurantSectionMark> MarkElements { get; internal set; }

        public IReadOnlyList<RestaurantSectionImage> ImageElements { get; internal set; }

        public IReadOnlyList<RestaurantSectionTable> TableElements { get; internal set; }

        public IReadOnlyList<RestaurantSectionRectangle> RectangleElements { get; internal set; }

        public IReadOnlyList<RestaurantSectionEllipse> EllipseElements { get; internal set; }

        public int Version { get; set; }

        SectionSchema(SerializationInfo info, StreamingContext context)
        {
            Width = (int) info.GetValue(nameof(Width), typeof (int));
            Height = (int) info.GetValue(nameof(Height), typeof (int));
            MarkElements = (IReadOnlyList<RestaurantSectionMark>) info.GetValue(nameof(MarkElements), typeof (IReadOnlyList<RestaurantSectionMark>));
            ImageElements = (IReadOnlyList<RestaurantSectionImage>) info.GetValue(nameof(ImageElements), typeof (IReadOnlyList<RestaurantSectionImage>));
            TableElements = (IReadOnlyList<RestaurantSectionTable>) info.GetValue(nameof(TableElements), typeof (IReadOnlyList<RestaurantSectionTable>));
            RectangleElements = (IReadOnlyList<RestaurantSectionRectangle>) info.GetValue(nameof(RectangleElements), typeof (IReadOnlyList<RestaurantSectionRectangle>));
            EllipseElements = (IReadOnlyList<RestaurantSectionEllipse>) info.GetValue(nameof(EllipseElements), typeof (IReadOnlyList<RestaurantSectionEllipse>));
            // Version is restored exactly as stored and compared with nothing here: a schema
            // written with Version 3 comes back with Version 3.
            Version = (int) info.GetValue(nameof(Version), typeof (int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            // Values are looked up by name, so these AddValue calls don't have to come in the same
            // order as the reads in the constructor.
            info.AddValue(nameof(Width), Width);
            info.AddValue(nameof(Height), Height);
            info.AddValue(nameof(MarkElements), MarkElements);
            info.AddValue(nameof(ImageElements), ImageElements);
            info.AddValue(nameof(TableElements), TableElements);
            info.AddValue(nameof(RectangleElements), RectangleElements);
            info.AddValue(nameof(EllipseElements), EllipseElements);
            info.AddValue(nameof(Version), Version);
        }
    }
}

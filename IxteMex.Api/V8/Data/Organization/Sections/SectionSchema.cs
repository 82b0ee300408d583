/*
 * Holds the layout of a section: a width and height, five read-only lists of mark, image, table,
 * rectangle and ellipse elements, and a version number, all serialized through ISerializable.
 * Unlike the entity types it has no base class and no Id, so GetObjectData and the private
 * constructor exchange only these eight keys.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.View;

namespace IxteMex.Api.V8.Data.Organization.Sections
{
    [Serializable]
    internal sealed class SectionSchema : ISectionSchema, ISerializable
    {
        public SectionSchema()
        {
        }

        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// The five element lists have internal setters, so only code in this assembly can assign
        /// them; outside callers can only read them.
        /// </summary>
        public IReadOnlyList<RestaurantSectionMark> MarkElements { get; internal set; }
        public IReadOnlyList<RestaurantSectionImage> ImageElements { get; internal set; }
        public IReadOnlyList<RestaurantSectionTable> TableElements { get; internal set; }
        public IReadOnlyList<RestaurantSectionRectangle> RectangleElements { get; internal set; }
        public IReadOnlyList<RestaurantSectionEllipse> EllipseElements { get; internal set; }
        public int Version { get; set; }

        /// <summary>
        /// No base constructor takes data here, so every value is read inside the body; each list
        /// is cast back to its IReadOnlyList type, and a stored null stays null.
        /// </summary>
        private SectionSchema(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            Width = (int)info.GetValue("Width", typeof(int));
            Height = (int)info.GetValue("Height", typeof(int));
            MarkElements = (IReadOnlyList<RestaurantSectionMark>)info.GetValue("MarkElements", typeof(IReadOnlyList<RestaurantSectionMark>));
            ImageElements = (IReadOnlyList<RestaurantSectionImage>)info.GetValue("ImageElements", typeof(IReadOnlyList<RestaurantSectionImage>));
            TableElements = (IReadOnlyList<RestaurantSectionTable>)info.GetValue("TableElements", typeof(IReadOnlyList<RestaurantSectionTable>));
            RectangleElements = (IReadOnlyList<RestaurantSectionRectangle>)info.GetValue("RectangleElements", typeof(IReadOnlyList<RestaurantSectionRectangle>));
            EllipseElements = (IReadOnlyList<RestaurantSectionEllipse>)info.GetValue("EllipseElements", typeof(IReadOnlyList<RestaurantSectionEllipse>));
            Version = (int)info.GetValue("Version", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Width", Width);
            info.AddValue("Height", Height);
            info.AddValue("MarkElements", MarkElements);
            info.AddValue("ImageElements", ImageElements);
            info.AddValue("TableElements", TableElements);
            info.AddValue("RectangleElements", RectangleElements);
            info.AddValue("EllipseElements", EllipseElements);
            // Version is written last, but keys are looked up by name, so the order of AddValue
            // calls does not have to match the order of reads.
            info.AddValue("Version", Version);
        }
    }
}

/*
 * Describes a section's drawing: its width, height, five lists of shape elements and a version
 * number, all round-tripped through custom serialization. The element lists have internal setters,
 * so code outside this assembly can read them but not replace them, while size and version stay
 * publicly settable. GetObjectData and the private constructor use the same eight keys.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;

namespace IxteMex.Api.V10Preview1.Data.Organization.Sections
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class SectionSchema : ISectionSchema
    {
        public SectionSchema()
        {
        }

        /// <summary>
        /// Width and Height are plain ints with no range check. Zero or negative values are stored
        /// and restored unchanged.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// The public constructor leaves all five lists null, so a reader must handle null as well
        /// as an empty list.
        /// </summary>
        public IReadOnlyList<RestaurantSectionMark> MarkElements { get; internal set; }
        public IReadOnlyList<RestaurantSectionImage> ImageElements { get; internal set; }
        public IReadOnlyList<RestaurantSectionTable> TableElements { get; internal set; }
        public IReadOnlyList<RestaurantSectionRectangle> RectangleElements { get; internal set; }
        public IReadOnlyList<RestaurantSectionEllipse> EllipseElements { get; internal set; }

        /// <summary>
        /// Version is just another stored int. Nothing in this class compares or increments it.
        /// </summary>
        public int Version { get; set; }

        #region Serialization

        private SectionSchema(SerializationInfo info, StreamingContext context)
        {
            Width = (int) info.GetValue("Width", typeof (int));
            Height = (int) info.GetValue("Height", typeof (int));
            // Each list is read back as the list object that was written and cast to the read-only
            // interface. A stored null stays null.
            MarkElements = (IReadOnlyList<RestaurantSectionMark>) info.GetValue("MarkElements", typeof (IReadOnlyList<RestaurantSectionMark>));
            ImageElements = (IReadOnlyList<RestaurantSectionImage>) info.GetValue("ImageElements", typeof (IReadOnlyList<RestaurantSectionImage>));
            TableElements = (IReadOnlyList<RestaurantSectionTable>) info.GetValue("TableElements", typeof (IReadOnlyList<RestaurantSectionTable>));
            RectangleElements = (IReadOnlyList<RestaurantSectionRectangle>) info.GetValue("RectangleElements", typeof (IReadOnlyList<RestaurantSectionRectangle>));
            EllipseElements = (IReadOnlyList<RestaurantSectionEllipse>) info.GetValue("EllipseElements", typeof (IReadOnlyList<RestaurantSectionEllipse>));
            Version = (int) info.GetValue("Version", typeof (int));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Width", Width);
            info.AddValue("Height", Height);
            info.AddValue("MarkElements", MarkElements);
            info.AddValue("ImageElements", ImageElements);
            info.AddValue("TableElements", TableElements);
            info.AddValue("RectangleElements", RectangleElements);
            info.AddValue("EllipseElements", EllipseElements);
            info.AddValue("Version", Version);
        }
        #endregion
    }
}

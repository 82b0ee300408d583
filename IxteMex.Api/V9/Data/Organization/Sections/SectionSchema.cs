extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.View;

namespace IxteMex.Api.V9.Data.Organization.Sections
{
	/// <summary>
	/// Contains items of plan of zone or hall
	/// Items can be placed on the plan and aren't intersect with each other
	/// </summary>
	[Serializable]
	internal sealed class SectionSchema : ISectionSchema, System.Runtime.Serialization.ISerializable
	{
		public SectionSchema()
		{
		}

        /// <summary>
        /// Width of plan of zone or hall in pixels
        /// </summary>
        public int Width { get; set; }

		/// <summary>
		/// Height of plan of zone or hall in pixels
		/// </summary>
		public int Height { get; set; }

		/// <summary>
		/// Deserialization constructor used by the formatter. Every key read here must match a key
		/// written in GetObjectData; a missing key makes GetValue throw SerializationException, so
		/// a stream without "Version" cannot be read.
		/// </summary>
		private SectionSchema(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
            Width = (int)info.GetValue("Width", typeof(int));
			Height = (int)info.GetValue("Height", typeof(int));
			// The element lists are read back as whatever list instance was written, so the
			// property defaults to empty lists do not apply here; a null written for a list comes
			// back as null.
			MarkElements = (IReadOnlyList<RestaurantSectionMark>)info.GetValue("MarkElements", typeof(IReadOnlyList<RestaurantSectionMark>));
			ImageElements = (IReadOnlyList<RestaurantSectionImage>)info.GetValue("ImageElements", typeof(IReadOnlyList<RestaurantSectionImage>));
			TableElements = (IReadOnlyList<RestaurantSectionTable>)info.GetValue("TableElements", typeof(IReadOnlyList<RestaurantSectionTable>));
			RectangleElements = (IReadOnlyList<RestaurantSectionRectangle>)info.GetValue("RectangleElements", typeof(IReadOnlyList<RestaurantSectionRectangle>));
			EllipseElements = (IReadOnlyList<RestaurantSectionEllipse>)info.GetValue("EllipseElements", typeof(IReadOnlyList<RestaurantSectionEllipse>));
			Version = (int)info.GetValue("Version", typeof(int));
		}

        /// <summary>В сериализационный поток записываются только пригодные для передачи сущности</summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Fail early with the parameter name instead of a NullReferenceException on the first
            // AddValue.
            if (info == null)
                throw new ArgumentNullException("info");

            // Keys and their order must stay in step with the deserialization constructor;
            // renaming a key on one side only breaks round-tripping between processes.
            info.AddValue("Width", Width);
			info.AddValue("Height", Height);
			info.AddValue("MarkElements", MarkElements);
			info.AddValue("ImageElements", ImageElements);
			info.AddValue("TableElements", TableElements);
			info.AddValue("RectangleElements", RectangleElements);
			info.AddValue("EllipseElements", EllipseElements);
			info.AddValue("Version", Version);
        }

        #region ISectionSchema members

        /// <summary>
        /// List of marks in zone or hall
        /// </summary>
        public IReadOnlyList<RestaurantSectionMark> MarkElements { get; internal set; } = new List<RestaurantSectionMark> ();

        /// <summary>
        /// List of images in zone or hall
        /// </summary>
        public IReadOnlyList<RestaurantSectionImage> ImageElements { get; internal set; } = new List<RestaurantSectionImage> ();

        /// <summary>
        /// List of tables in zone or hall
        /// </summary>
        public IReadOnlyList<RestaurantSectionTable> TableElements { get; internal set; } = new List<RestaurantSectionTable> ();

		/// <summary>
		/// List of rectangles in hall
        /// </summary>
		public IReadOnlyList<RestaurantSectionRectangle> RectangleElements { get; internal set; } = new List<RestaurantSectionRectangle>();

		/// <summary>
		/// List of ellipses in hall
		/// </summary>
		public IReadOnlyList<RestaurantSectionEllipse> EllipseElements { get; internal set; } = new List<RestaurantSectionEllipse>();

		/// <summary>
		/// Schema version
		/// </summary>
		public int Version { get; set; }

        #endregion
    }
}

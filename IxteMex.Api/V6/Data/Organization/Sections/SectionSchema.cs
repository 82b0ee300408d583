/*
 * Describes a section's floor-plan schema: a width and height plus five separate lists of drawn
 * elements (marks, images, tables, rectangles and ellipses). The lists have internal setters, so
 * only this assembly can replace them. GetObjectData writes the Id and all seven values, and the
 * private constructor reads the same keys back, passing the Id to the Entity constructor first.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.View;

namespace IxteMex.Api.V6.Data.Organization.Sections {
	[Serializable]
	internal sealed class SectionSchema : Entity, ISectionSchema, System.Runtime.Serialization.ISerializable {
		#region constructor

		public SectionSchema(Guid id) : base(id) {
		}

		#endregion

		#region public properties

		public int Width { get; set; }

		public int Height { get; set; }

		public IReadOnlyList<RestaurantSectionMark> MarkElements { get; internal set; }

		public IReadOnlyList<RestaurantSectionImage> ImageElements { get; internal set; }

		public IReadOnlyList<RestaurantSectionTable> TableElements { get; internal set; }

		public IReadOnlyList<RestaurantSectionRectangle> RectangleElements { get; internal set; }

		public IReadOnlyList<RestaurantSectionEllipse> EllipseElements { get; internal set; }

		#endregion

		#region private - serialization

		private SectionSchema(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid))) {
			Width = (int)info.GetValue("Width", typeof(int));
			Height = (int)info.GetValue("Height", typeof(int));
			// Each element list is cast back to IReadOnlyList of its own element type. These keys
			// must stay in step with those in GetObjectData, because a key renamed on one side
			// makes GetValue throw SerializationException on read.
			MarkElements = (IReadOnlyList<RestaurantSectionMark>)info.GetValue("MarkElements", typeof(IReadOnlyList<RestaurantSectionMark>));
			ImageElements = (IReadOnlyList<RestaurantSectionImage>)info.GetValue("ImageElements", typeof(IReadOnlyList<RestaurantSectionImage>));
			TableElements = (IReadOnlyList<RestaurantSectionTable>)info.GetValue("TableElements", typeof(IReadOnlyList<RestaurantSectionTable>));
			RectangleElements = (IReadOnlyList<RestaurantSectionRectangle>)info.GetValue("RectangleElements", typeof(IReadOnlyList<RestaurantSectionRectangle>));
			EllipseElements = (IReadOnlyList<RestaurantSectionEllipse>)info.GetValue("EllipseElements", typeof(IReadOnlyList<RestaurantSectionEllipse>));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			// The order of these AddValue calls does not have to match the read order, since the
			// constructor fetches each value by key rather than by position.
			info.AddValue("Id", Id);
			info.AddValue("Width", Width);
			info.AddValue("Height", Height);
			info.AddValue("MarkElements", MarkElements);
			info.AddValue("ImageElements", ImageElements);
			info.AddValue("TableElements", TableElements);
			info.AddValue("RectangleElements", RectangleElements);
			info.AddValue("EllipseElements", EllipseElements);
		}

		#endregion
	}
}

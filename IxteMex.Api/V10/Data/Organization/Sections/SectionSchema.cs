/*
 * Describes the layout of a restaurant section: its width and height, a version number, and five
 * separate lists of drawn elements (marks, images, tables, rectangles and ellipses). Unlike the
 * entity classes, it has no Guid identity and has a public parameterless constructor, so an
 * instance is built empty and then filled through its setters. The element lists can be set only
 * from inside this assembly and are handed out as read-only lists. The ISerializable pair writes
 * and reads each list as a single object under its own key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.V10.Data.Organization.Sections
{
	/// <summary>Схема секции ресторана</summary>
	[Serializable]
	internal sealed class SectionSchema : ISectionSchema, ISerializable
	{
		/// <summary>Ширина</summary>
		public int Width { get; set; }
		/// <summary>Высота</summary>
		public int Height { get; set; }

		/// <summary>Метки</summary>
		public IReadOnlyList<RestaurantSectionMark> MarkElements {
			// The internal setter lets code in this assembly assign the list, while outside
			// callers can only read it. A list left unset stays null and round-trips as null.
			get;
			internal set;
		
		}
		/// <summary>Изображения</summary>
		public IReadOnlyList<RestaurantSectionImage> ImageElements {
			get;
			internal set;
		
		}
		/// <summary>Столики</summary>
		public IReadOnlyList<RestaurantSectionTable> TableElements {
			get;
			internal set;
		
		}
		/// <summary>Прямоугольники</summary>
		public IReadOnlyList<RestaurantSectionRectangle> RectangleElements {
			get;
			internal set;
		
		}
		/// <summary>Эллипсы</summary>
		public IReadOnlyList<RestaurantSectionEllipse> EllipseElements {
			get;
			internal set;
		
		}

		/// <summary>Версия</summary>
		public int Version { get; set; }

		public SectionSchema() {
		}
		
		/// <summary>
		/// Each list object is restored whole, as it was serialized, so the element types inside
		/// the lists must be serializable too.
		/// </summary>
		private SectionSchema(SerializationInfo info, StreamingContext context) {
			Width = (int) info.GetValue("Width", typeof(int));
			Height = (int) info.GetValue("Height", typeof(int));
			MarkElements = (IReadOnlyList<RestaurantSectionMark>) info.GetValue("MarkElements", typeof(IReadOnlyList<RestaurantSectionMark>));
			ImageElements = (IReadOnlyList<RestaurantSectionImage>) info.GetValue("ImageElements", typeof(IReadOnlyList<RestaurantSectionImage>));
			TableElements = (IReadOnlyList<RestaurantSectionTable>) info.GetValue("TableElements", typeof(IReadOnlyList<RestaurantSectionTable>));
			RectangleElements = (IReadOnlyList<RestaurantSectionRectangle>) info.GetValue("RectangleElements", typeof(IReadOnlyList<RestaurantSectionRectangle>));
			EllipseElements = (IReadOnlyList<RestaurantSectionEllipse>) info.GetValue("EllipseElements", typeof(IReadOnlyList<RestaurantSectionEllipse>));
			Version = (int) info.GetValue("Version", typeof(int));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Width", Width);
			info.AddValue("Height", Height);
			info.AddValue("MarkElements", MarkElements);
			info.AddValue("ImageElements", ImageElements);
			info.AddValue("TableElements", TableElements);
			info.AddValue("RectangleElements", RectangleElements);
			info.AddValue("EllipseElements", EllipseElements);
			info.AddValue("Version", Version);
		}
	}
}

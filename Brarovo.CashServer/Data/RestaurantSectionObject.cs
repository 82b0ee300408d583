/*
 * Models the shapes placed on a section schema. The base class holds position, layer, angle and
 * size. Subclasses add an image, a colored item, a text mark, or a link to a table. ConvertFrom
 * picks the subclass from the runtime type of the office-side object and then copies the common
 * geometry onto it.
 */
using System;
using JetBrains.Annotations;
using Brarovo.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Helpers;

using CachServerEntities = Brarovo.CashServer.Data.Entities.CashServerEntities;
 
namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Loads its bitmap lazily from the saved-image service, keyed by ImageId.
	/// </summary>
	public sealed class RestaurantSectionImage : RestaurantSectionObject, IRestaurantSectionImage
	{
		readonly Guid imageId;
		byte[] bitmap;

		private RestaurantSectionImage() { }
		public RestaurantSectionImage(Guid imageId)
		{
			this.imageId = imageId;
		}

		public Guid ImageId {
			get {
				return imageId;
			}
		}
		
		public byte[] Bitmap {
			get {
				// A null bitmap triggers a fetch. If the service finds nothing, each later access
				// tries the fetch again.
				if (bitmap == null)
				{
					UpdateImage();
				}
				return bitmap;
			}
		}
		/// <summary>
		/// Does not load anything, so it stays false until Bitmap or UpdateImage has filled the
		/// field.
		/// </summary>
		public bool IsImageExist { get { return bitmap != null && bitmap.Length != 0; }}
		/// <summary>
		/// Fetches the image again and replaces any bitmap held before.
		/// </summary>
		public void UpdateImage()
		{
			bitmap = ServiceFactory.Instance.SavedImages.TryGetImage(ImageId);
		}
	}

	public sealed class RestaurantSectionItem : RestaurantSectionResizableObject, IRestaurantSectionItem
	{
		RgbColor? color;
		ItemType type;

		public RgbColor? Color {
			get {
				return color;
			}
			set {
				color = value;
			}
		}

		public ItemType Type {
			get {
				return type;
			}
			set {
				type = value;
			}
		}
	}

	public sealed class RestaurantSectionMark : RestaurantSectionResizableObject, IRestaurantSectionMark
	{
		public string Text {
			get;
			set;
		}

		public RgbColor? Color {
			get;
			set;
		}

		public XmlFont Font {
			get;
			set;
		}
	}
	public class RestaurantSectionObject : IRestaurantSectionObject
	{
		public int X {
			get;
			set;
		}
		public int Y {
			get;
			set;
		}
		public int Z {
			get;
			set;
		}
		[DontSerializeIfDefaultValue]
		public double Angle {
			get;
			set;
		}
		public int Width {
			get;
			set;
		}
		public int Height {
			get;
			set;
		}
		/// <summary>
		/// Copies only the geometry shared by every object kind, and is called from ConvertFrom
		/// after the subclass is created.
		/// </summary>
		void WriteCommonFileds(global::Brarovo.Data.RestaurantSectionObject source)
		{
			this.X = source.X;
			this.Y = source.Y;
			this.Z = source.Z;
			this.Angle = source.Angle;
			this.Width = source.Width;
			this.Height = source.Height;
		}
		public static RestaurantSectionObject ConvertFrom(global::Brarovo.Data.RestaurantSectionObject source, IDeserializationContext cache)
		{
			RestaurantSectionObject s = null;
			// These checks are not else-if. A later match overwrites s, so the last matching
			// specific type decides the result.
			if (source is global::Brarovo.Data.RestaurantSectionImage)
			{
				// A source image with no image reference gets Guid.Empty as its id.
				s = new RestaurantSectionImage(((global::Brarovo.Data.RestaurantSectionImage)source).Image?.ImageId ?? Guid.Empty);
			}
			if (source is global::Brarovo.Data.RestaurantSectionItem)
			{
				var item = (global::Brarovo.Data.RestaurantSectionItem)source;
				s = new RestaurantSectionItem {
					Type = item.Type,
					Color = new RgbColor(item.Color)
				};
			}
			if (source is global::Brarovo.Data.RestaurantSectionMark)
			{
				var markSource = (global::Brarovo.Data.RestaurantSectionMark)source;
				s = new RestaurantSectionMark {
					Text = markSource.Text,
					Color = new RgbColor(markSource.Color),
					Font = Helpers.SerializerHelper.DeserializeXML<XmlFont>(markSource.Font)
				};
			}
			if (source is global::Brarovo.Data.RestaurantSectionTable)
			{
				var ts = (global::Brarovo.Data.RestaurantSectionTable)source;
				s = new RestaurantSectionTable {
					Table = cache.GetServerEntityForIfNotNull<Table, global::Brarovo.Data.Table>(ts.Table)
				};
			}
			// Falls back to a plain resizable object only when no specific kind matched.
			if (source is global::Brarovo.Data.RestaurantSectionResizableObject && s == null) {
				s = new RestaurantSectionResizableObject ();
			}
			// Unrecognised source kinds return null without geometry being copied.
			if (s != null) {
				s.WriteCommonFileds (source);
			}
			return s;
		}
	}
	/// <summary>
	/// Has no members of its own; it is the fallback for resizable shapes and the base for items,
	/// marks and tables.
	/// </summary>
	public class RestaurantSectionResizableObject : RestaurantSectionObject, IRestaurantSectionResizableObject
	{ }
}

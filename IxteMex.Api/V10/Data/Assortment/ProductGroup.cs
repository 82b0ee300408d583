/*
 * Holds a product group entity with menu data: a name, a menu index, a number, optional background
 * and font colours, an image flag and a fast code. GetObjectData writes the Id and each of these
 * under its own key. The private constructor reads them back by name, passing the Id to the Entity
 * base first.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.V10.Data.Assortment {
	[Serializable]
	internal sealed class ProductGroup : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Assortment.IProductGroup, ISerializable {
		public string Name { get; set; }
		public int MenuIndex { get; set; }
		public string Number { get; set; }
		public Color? BackgroundColor { get; set; }
		public Color? FontColor { get; set; }
		public bool HasMenuImage { get; set; }
		public string FastCode { get; set; }

		public ProductGroup(global::System.Guid id) : base(id) {
		}

		private ProductGroup(SerializationInfo info, StreamingContext context) : base((global::System.Guid) info.GetValue("Id", typeof(global::System.Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
			Number = (string)info.GetValue("Number", typeof(string));
			// The colours are nullable, so a null written for an unset colour comes back as null
			// through the Color? cast. Color here is the type from the View namespace.
			BackgroundColor = (Color?)info.GetValue("BackgroundColor", typeof(Color?));
			FontColor = (Color?)info.GetValue("FontColor", typeof(Color?));
			HasMenuImage = (bool)info.GetValue("HasMenuImage", typeof(bool));
			FastCode = (string)info.GetValue("FastCode", typeof(string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("MenuIndex", MenuIndex);
			info.AddValue("Number", Number);
			info.AddValue("BackgroundColor", BackgroundColor);
			info.AddValue("FontColor", FontColor);
			info.AddValue("HasMenuImage", HasMenuImage);
			info.AddValue("FastCode", FastCode);
		}

		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}

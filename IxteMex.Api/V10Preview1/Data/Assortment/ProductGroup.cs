/*
 * Describes a product group entity with menu placement and display settings: name, menu index,
 * number, optional background and font colours, a menu image flag and a fast code. GetObjectData
 * writes the Id and each setting under its property name. The private constructor reads the same
 * keys and passes the Id to the Entity base first.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;

namespace IxteMex.Api.V10Preview1.Data.Assortment {
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	internal sealed class ProductGroup : Api.Data.Entity, IProductGroup, ISerializable {
		public ProductGroup(Guid id) : base(id) { }

		public string Name { get; set; }

		public int MenuIndex { get; set; }

		public string Number { get; set; }

		public Color? BackgroundColor { get; set; }

		public Color? FontColor { get; set; }

		public bool HasMenuImage { get; set; }

		public string FastCode { get; set; }
		#region ISerializable

		private ProductGroup(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid))) {
			Name = (string) info.GetValue("Name", typeof(string));
			// MenuIndex is a plain int that GetObjectData always writes, so it comes back as zero
			// when it was never set, not as null.
			MenuIndex = (int) info.GetValue("MenuIndex", typeof(int));
			Number = (string) info.GetValue("Number", typeof(string));
			// Colours are nullable, so a group with no colour is written as null and read back as
			// null rather than as a default colour.
			BackgroundColor = (Color?) info.GetValue("BackgroundColor", typeof(Color?));
			FontColor = (Color?) info.GetValue("FontColor", typeof(Color?));
			HasMenuImage = (bool) info.GetValue("HasMenuImage", typeof(bool));
			FastCode = (string) info.GetValue("FastCode", typeof(string));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("MenuIndex", MenuIndex);
			info.AddValue("Number", Number);
			info.AddValue("BackgroundColor", BackgroundColor);
			info.AddValue("FontColor", FontColor);
			info.AddValue("HasMenuImage", HasMenuImage);
			info.AddValue("FastCode", FastCode);
		}

		#endregion
	}
}

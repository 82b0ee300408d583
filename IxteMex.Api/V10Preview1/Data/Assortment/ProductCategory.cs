/*
 * Represents a named product category entity identified by the Guid in the Entity base, serialized
 * by hand as the two keys Id and Name. The private constructor restores the Id through the base
 * constructor and then the name.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview1.Data.Assortment {
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	internal sealed class ProductCategory : Api.Data.Entity, IProductCategory, ISerializable {
		public ProductCategory(Guid id) : base(id) { }

		#region IProductCategory Members

		public string Name { get; set; }

		#endregion

		#region ISerializable

		private ProductCategory(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid))) {
			Name = (string) info.GetValue("Name", typeof(string));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			// Only info is checked; this class does not use context.
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		#endregion
	}
}

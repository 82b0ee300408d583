/*
 * Represents a product item category entity that carries only a code besides its Guid identity. It
 * serializes as the keys Id and Code, and the private constructor restores the Id through the base
 * constructor before reading the code.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview1.Data.Assortment {
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	internal sealed class ProductItemCategory : Api.Data.Entity, IProductItemCategory, ISerializable {
		public ProductItemCategory(Guid id) : base(id) { }

		#region IProductItemCategory Members

		public string Code { get; set; }

		#endregion

		#region ISerializable

		private ProductItemCategory(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid))) {
			// A null code is written as null and read back as null; the cast does not turn it into
			// an empty string.
			Code = (string) info.GetValue("Code", typeof(string));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Code", Code);
		}

		#endregion
	}
}

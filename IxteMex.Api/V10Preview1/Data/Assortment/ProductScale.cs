/*
 * Represents a product scale entity with a name and a default size, serialized by hand as the keys
 * Id, Name and DefaultSize.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview1.Data.Assortment {
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	// ReSharper disable once RedundantExtendsListEntry
	internal sealed class ProductScale : Api.Data.Entity, IProductScale, ISerializable {
		public ProductScale(Guid id) : base(id) { }

		#region IProductScale Members

		public string Name { get; set; }

		public IProductSize DefaultSize { get; set; }

		#endregion

		#region ISerializable

		private ProductScale(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid))) {
			Name = (string) info.GetValue("Name", typeof(string));
			// DefaultSize is an IProductSize reference, so the formatter stores the referenced
			// size object itself, for example a ProductSize with its own GetObjectData. This cast
			// returns that restored object, or null.
			DefaultSize = (IProductSize) info.GetValue("DefaultSize", typeof(IProductSize));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("DefaultSize", DefaultSize);
		}

		#endregion
	}
}

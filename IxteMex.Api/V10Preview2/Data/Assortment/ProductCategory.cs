/*
 * Describes a product category that has only a name and an Id inherited from Entity. It is
 * serialized by hand through two keys, "Id" and "Name", written in GetObjectData and read back in
 * the private constructor.
 */
extern alias IxteMexApiV10;
#region

using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using System.Security.Permissions;
using JetBrains.Annotations;

#endregion

namespace IxteMex.Api.V10Preview2.Data.Assortment {
    using IxteMexApiV10::IxteMex.Api;
	[UsedImplicitly]
	[Serializable]
	sealed class ProductCategory : Entity, IProductCategory, ISerializable {
		public ProductCategory(Guid id) : base(id) {}

		/// <summary>
		/// The Id is read first and passed to the Entity base, so the restored category keeps the
		/// same identity.
		/// </summary>
		private ProductCategory(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid))) {
			Name = (string) info.GetValue("Name", typeof (string));
		}

		#region IProductCategory

		public string Name { get; set; }

		#endregion

		#region IEntity

		Guid IEntity.Id {
			get { return base.Id; }
		}

		/// <summary>
		/// Key strings here must match those in the constructor above, or deserialization throws
		/// when a key is missing.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		#endregion
	}
}

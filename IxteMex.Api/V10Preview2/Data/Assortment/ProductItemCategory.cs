/*
 * Describes a product item category that carries only a code and an Id inherited from Entity. It
 * is serialized by hand: GetObjectData writes "Id" and "Code", and the private constructor reads
 * the two back, handing Id to the Entity base.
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
	sealed class ProductItemCategory : Entity, IProductItemCategory, ISerializable {
		public ProductItemCategory(Guid id) : base(id) {}

		/// <summary>
		/// The base constructor receives the Guid unboxed from the Id key, so the stored value must
		/// be a Guid.
		/// </summary>
		private ProductItemCategory(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid))) {
			Code = (string) info.GetValue("Code", typeof (string));
		}

		#region IProductItemCategory

		public string Code { get; set; }

		#endregion

		#region IEntity

		Guid IEntity.Id {
			get { return base.Id; }
		}

		/// <summary>
		/// The null check covers only info; context is not used when writing.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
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

/*
 * Keeps a product item category entity that has only an Id and a Code, and writes and reads both
 * under fixed keys for custom serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Assortment {
	[Serializable]
	internal sealed class ProductItemCategory : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Assortment.IProductItemCategory, ISerializable {
		public string Code { get; set; }

		public ProductItemCategory(global::System.Guid id) : base(id) {
		}

		/// <summary>
		/// Rebuilds the entity from a stream. The Id is read first, in the base call, and a missing
		/// Code key makes GetValue throw.
		/// </summary>
		private ProductItemCategory(SerializationInfo info, StreamingContext context) : base((global::System.Guid) info.GetValue("Id", typeof(global::System.Guid)))
		{
			Code = (string)info.GetValue("Code", typeof(string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Code", Code);
		}

		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}

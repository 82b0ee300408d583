/*
 * Stores a product category entity, which carries only an Id and a Name, and serializes both under
 * the keys Id and Name.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Assortment {
	[Serializable]
	internal sealed class ProductCategory : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Assortment.IProductCategory, ISerializable {
		public string Name { get; set; }

		public ProductCategory(global::System.Guid id) : base(id) {
		}

		private ProductCategory(SerializationInfo info, StreamingContext context) : base((global::System.Guid) info.GetValue("Id", typeof(global::System.Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		/// <summary>
		/// The explicit IEntity.Id returns the base Entity id, so both views of the object report
		/// the same identity.
		/// </summary>
		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}

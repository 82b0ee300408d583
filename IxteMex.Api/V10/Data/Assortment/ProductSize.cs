/*
 * Represents a product size entity with a display name, a kitchen name and a menu index.
 * GetObjectData and the private constructor serialize these, together with the Id, under matching
 * keys.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Assortment {
	[Serializable]
	internal sealed class ProductSize : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Assortment.IProductSize, ISerializable {
		public string Name { get; set; }

		public string KitchenName { get; set; }

		public int MenuIndex { get; set; }

		/// <summary>
		/// The public constructor sets only the id. Both names stay null and MenuIndex stays zero
		/// until they are assigned.
		/// </summary>
		public ProductSize(global::System.Guid id) : base(id) {
		}

		private ProductSize(SerializationInfo info, StreamingContext context) : base((global::System.Guid) info.GetValue("Id", typeof(global::System.Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			KitchenName = (string)info.GetValue("KitchenName", typeof(string));
			MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("KitchenName", KitchenName);
			info.AddValue("MenuIndex", MenuIndex);
		}

		/// <summary>
		/// The explicit IEntity.Id forwards to the base id, so the size has one identity however it
		/// is reached.
		/// </summary>
		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}

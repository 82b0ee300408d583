/*
 * Holds a tag group entity with only a name, serialized together with its Id under the keys Id and
 * Name.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Assortment
{
	[Serializable]
	internal sealed class ProductTagGroup : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Assortment.IProductTagGroup, ISerializable {
		public string Name { get; set; }
		public ProductTagGroup(global::System.Guid id) : base(id) {
		}

		/// <summary>
		/// The Id is read inside the base call, so the base Entity is built with the stored
		/// identity before Name is set.
		/// </summary>
		private ProductTagGroup(SerializationInfo info, StreamingContext context) : base((global::System.Guid) info.GetValue("Id", typeof(global::System.Guid)))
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

		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}

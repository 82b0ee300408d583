/*
 * Represents a tag entity with a string value and a reference to its tag group. GetObjectData
 * serializes both by key, and the private constructor restores them.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Assortment
{
	[Serializable]
	internal sealed class ProductTag : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Assortment.IProductTag, ISerializable {
		public string Value { get; set; }
		public IxteMex.Api.Data.Assortment.IProductTagGroup Group { get; set; }
		public ProductTag(global::System.Guid id) : base(id) {
		}

		private ProductTag(SerializationInfo info, StreamingContext context) : base((global::System.Guid) info.GetValue("Id", typeof(global::System.Guid)))
		{
			Value = (string)info.GetValue("Value", typeof(string));
			// The group is restored as a reference. Tags that pointed to one group object when
			// they were written share that object again after the same stream is read.
			Group = (IxteMex.Api.Data.Assortment.IProductTagGroup)info.GetValue("Group", typeof(IxteMex.Api.Data.Assortment.IProductTagGroup));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Value", Value);
			info.AddValue("Group", Group);
		}

		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}

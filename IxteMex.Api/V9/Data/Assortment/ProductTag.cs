/*
 * Models a tag value that belongs to a tag group, identified by the inherited Entity Id. Key-based
 * serialization stores the Id, the value and the group.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V9.Data.Assortment
{
	[Serializable]
	sealed class ProductTag : IxteMex.Api.Data.Entity, IProductTag, ISerializable
	{
		public ProductTag(Guid id) : base(id)
		{
		}

		public string Value { get; set; }

		public IProductTagGroup Group { get; set; }

		ProductTag(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			Value = (string) info.GetValue("Value", typeof (String));
			Group = (IProductTagGroup) info.GetValue("Group", typeof (IProductTagGroup));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Value", Value);
			// Group is stored as a nested object graph, so the formatter writes the referenced
			// group's own data together with the tag rather than just its Id.
			info.AddValue("Group", Group);
		}

		Guid IEntity.Id { get { return this.Id; } }
	}
}

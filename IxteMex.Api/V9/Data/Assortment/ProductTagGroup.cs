/*
 * Holds a named tag group identified by the inherited Entity Id, and round-trips the Id and the
 * name through ISerializable. ProductTag's Group property is typed as this group's interface.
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
	sealed class ProductTagGroup : IxteMex.Api.Data.Entity, IProductTagGroup, ISerializable
	{
		public ProductTagGroup(Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		/// <summary>
		/// The Id is read first because the base constructor needs it; Name is then assigned from
		/// the same info.
		/// </summary>
		ProductTagGroup(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			Name = (string) info.GetValue("Name", typeof (String));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		Guid IEntity.Id { get { return this.Id; } }
	}
}

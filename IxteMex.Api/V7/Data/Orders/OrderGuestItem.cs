/*
 * Holds an order guest as an Entity with a name and an integer rank, and round-trips Id, Name and
 * Rank through SerializationInfo, with the private constructor handing the read Id to the base
 * Entity.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class OrderGuestItem : Api.Data.Entity, IOrderGuestItem, ISerializable
	{
		public OrderGuestItem(Guid id) : base(id)
		{
		}

		public String Name { get; set; }

		public Int32 Rank { get; set; }

		private OrderGuestItem(SerializationInfo info, StreamingContext context)
			: base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			Name = (String) info.GetValue("Name", typeof(String));
			Rank = (Int32) info.GetValue("Rank", typeof(Int32));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("Rank", Rank);
		}
	}
}

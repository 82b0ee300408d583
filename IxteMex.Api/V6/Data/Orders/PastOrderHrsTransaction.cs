/*
 * Stores a past order's guest name, guest identifier and room number on top of an Entity id, and
 * serializes all four by key. The private constructor reads "Id" first, in the base initializer,
 * to build the Entity, then the three strings.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V6.Data.Orders
{
	[Serializable]
    internal sealed class PastOrderHrsTransaction : Entity, IPastOrderHrsTransaction, System.Runtime.Serialization.ISerializable
	{
		public PastOrderHrsTransaction(Guid id) : base(id)
		{
		}

		public string GuestName { get; set; }
		
		public string GuestHrsIdentifier { get; set; }
		
		public string RoomNumber { get; set; }

		/// <summary>
		/// Strings are cast directly, so a null written by GetObjectData comes back as null without
		/// error.
		/// </summary>
		private PastOrderHrsTransaction(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			GuestName = (string)info.GetValue("GuestName", typeof(string));
			GuestHrsIdentifier = (string)info.GetValue("GuestHrsIdentifier", typeof(string));
			RoomNumber = (string)info.GetValue("RoomNumber", typeof(string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
                throw new ArgumentNullException("info");
			// The inherited Id is written first under "Id", the key the constructor's base
			// initializer expects.
			info.AddValue("Id", Id);
			info.AddValue("GuestName", GuestName);
			info.AddValue("GuestHrsIdentifier", GuestHrsIdentifier);
			info.AddValue("RoomNumber", RoomNumber);
		}
	}
}

/*
 * Carries three strings (GuestName, GuestHrsIdentifier and RoomNumber) for one card transaction of
 * a past order, plus the Entity id. GetObjectData stores each string under its own key, and the
 * private constructor reads the same keys back, so renaming a key on only one side breaks loading.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Data.Orders
{
    [Serializable]
	internal sealed class PastOrderHrsTransaction : Entity, IPastOrderHrsTransaction
	{
		public PastOrderHrsTransaction(Guid id) : base(id)
		{
		}

		public String GuestName
		{
			get; set;
		}

		public String GuestHrsIdentifier
		{
			get; set;
		}

		public String RoomNumber
		{
			get; set;
		}

		Guid IEntity.Id => Id;

		#region Serialization/Deserialization stuff

		/// <summary>
		/// Any of the three strings may be null; a null saved by GetObjectData comes back null
		/// through the String cast.
		/// </summary>
		private PastOrderHrsTransaction(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.GuestName = (String)info.GetValue("GuestName", typeof(String));
			this.GuestHrsIdentifier = (String)info.GetValue("GuestHrsIdentifier", typeof(String));
			this.RoomNumber = (String)info.GetValue("RoomNumber", typeof(String));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// This check makes a null bag fail with ArgumentNullException before any value is
			// added.
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("GuestName", this.GuestName);
			info.AddValue("GuestHrsIdentifier", this.GuestHrsIdentifier);
			info.AddValue("RoomNumber", this.RoomNumber);
		}

		#endregion
	}
}

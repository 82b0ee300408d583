/*
 * Models a table reservation as an Entity with several parts. It records the order and client, a
 * nullable guest arrival time and an estimated start time, a duration, a status with an optional
 * cancel reason, the booked tables and the guest count. It also keeps reminder and banquet flags,
 * external and terminal ids and a revision number, and the same object serves as both IReserve and
 * IReserveStub. Serialization writes Id plus sixteen properties under keys equal to their names,
 * and the private constructor reads Id into the base constructor before the rest.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Brd
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
	using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
	using IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;

	[Serializable]
	internal sealed class Reserve: Entity, IReserve, IReserveStub
	{
		#region Constructors

		public Reserve(Guid id):
			base(id)
		{
		}

		#endregion

		public IOrder Order { get; set; }

		public IClient Client { get; set; }

		/// <summary>
		/// GuestsComingTime and CancelReason are nullable: a null is written as null and read back
		/// as null by the nullable casts, and a value round-trips boxed.
		/// </summary>
		public DateTime? GuestsComingTime { get; set; }

		public DateTime EstimatedStartTime { get; set; }

		public String Comment { get; set; }

		public ReserveStatus Status { get; set; }

		public ReserveCancelReason? CancelReason { get; set; }

		/// <summary>
		/// Tables has an internal setter, so only code in this assembly, including the
		/// deserialization constructor, replaces the list; outside callers see it read-only.
		/// </summary>
		public IReadOnlyList<ITable> Tables { get; internal set; }

		public Int32 GuestsCount { get; set; }

		public TimeSpan Duration { get; set; }

		public Boolean ShouldRemind { get; set; }

		public Boolean IsBanquet { get; set; }

		public Guid ExternalId { get; set; }

		public Guid LastChangedTerminalId { get; set; }

		public String ActivityType { get; set; }

		public Int32 Revision { get; set; }

		#region ISerializable

		private Reserve(SerializationInfo info, StreamingContext context):
			base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Order = (IOrder)info.GetValue("Order", typeof(IOrder));
			Client = (IClient)info.GetValue("Client", typeof(IClient));
			GuestsComingTime = (DateTime?)info.GetValue("GuestsComingTime", typeof(DateTime?));
			// EstimatedStartTime, Status, GuestsCount, Duration, the two flags, both Guids and
			// Revision are value types, so each key must hold a value or the unboxing cast throws.
			EstimatedStartTime = (DateTime)info.GetValue("EstimatedStartTime", typeof(DateTime));
			Comment = (String)info.GetValue("Comment", typeof(String));
			Status = (ReserveStatus)info.GetValue("Status", typeof(ReserveStatus));
			CancelReason = (ReserveCancelReason?)info.GetValue("CancelReason", typeof(ReserveCancelReason?));
			// The list is read back as whatever object was written and cast to
			// IReadOnlyList<ITable>; a null list stays null.
			Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			GuestsCount = (Int32)info.GetValue("GuestsCount", typeof(Int32));
			Duration = (TimeSpan)info.GetValue("Duration", typeof(TimeSpan));
			ShouldRemind = (Boolean)info.GetValue("ShouldRemind", typeof(Boolean));
			IsBanquet = (Boolean)info.GetValue("IsBanquet", typeof(Boolean));
			ExternalId = (Guid)info.GetValue("ExternalId", typeof(Guid));
			LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
			ActivityType = (String)info.GetValue("ActivityType", typeof(String));
			Revision = (Int32)info.GetValue("Revision", typeof(Int32));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null) { throw new ArgumentNullException("info"); }
			info.AddValue("Id", Id);
			info.AddValue("Order", Order);
			info.AddValue("Client", Client);
			info.AddValue("GuestsComingTime", GuestsComingTime);
			info.AddValue("EstimatedStartTime", EstimatedStartTime);
			info.AddValue("Comment", Comment);
			info.AddValue("Status", Status);
			info.AddValue("CancelReason", CancelReason);
			info.AddValue("Tables", Tables);
			info.AddValue("GuestsCount", GuestsCount);
			info.AddValue("Duration", Duration);
			info.AddValue("ShouldRemind", ShouldRemind);
			info.AddValue("IsBanquet", IsBanquet);
			info.AddValue("ExternalId", ExternalId);
			info.AddValue("LastChangedTerminalId", LastChangedTerminalId);
			info.AddValue("ActivityType", ActivityType);
			info.AddValue("Revision", Revision);
		}

		#endregion
	}
}

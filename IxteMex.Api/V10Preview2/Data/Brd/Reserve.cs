/*
 * Describes a table reservation entity with its order, client, tables, timing, status and
 * revision, and serializes all seventeen values by hand. GetObjectData writes Id first and then
 * the sixteen properties. The private constructor passes Id to the Entity base and reads the rest
 * by the same names. A new property must go into both lists with identical keys: if it is only
 * written, it is dropped on read, and if it is only read, deserialization throws
 * SerializationException.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace IxteMex.Api.V10Preview2.Data.Brd
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	sealed class Reserve : IxteMex.Api.Data.Entity, IReserve, ISerializable, IEntity, IVersionedEntity, IReserveStub
	{
		public Reserve(Guid id) : base(id)
		{
		}

		public IOrder Order { get; set; }

		public IClient Client { get; set; }

		public DateTime? GuestsComingTime { get; set; }

		public DateTime EstimatedStartTime { get; set; }

		public string Comment { get; set; }

		public ReserveStatus Status { get; set; }

		/// <summary>
		/// Null when no cancel reason was stored. The nullable enum round-trips null unchanged.
		/// </summary>
		public ReserveCancelReason? CancelReason { get; set; }

		/// <summary>
		/// Only code in this assembly can replace the list, and outside callers see it read-only.
		/// Deserialization assigns it directly from the stream.
		/// </summary>
		public IReadOnlyList<ITable> Tables { get; internal set; }

		public int GuestsCount { get; set; }

		public TimeSpan Duration { get; set; }

		public bool ShouldRemind { get; set; }

		public bool IsBanquet { get; set; }

		public Guid ExternalId { get; set; }

		public Guid LastChangedTerminalId { get; set; }

		public string ActivityType { get; set; }

		public int Revision { get; set; }

		private Reserve(SerializationInfo info, StreamingContext context) :
		    base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			Order = (IOrder)info.GetValue("Order", typeof(IOrder));
			Client = (IClient)info.GetValue("Client", typeof(IClient));
			// GuestsComingTime is nullable and may round-trip as null, whereas EstimatedStartTime
			// is a plain DateTime whose entry must hold a value.
			GuestsComingTime = (DateTime?)info.GetValue("GuestsComingTime", typeof(DateTime?));
			EstimatedStartTime = (DateTime)info.GetValue("EstimatedStartTime", typeof(DateTime));
			Comment = (string)info.GetValue("Comment", typeof(string));
			Status = (ReserveStatus)info.GetValue("Status", typeof(ReserveStatus));
			CancelReason = (ReserveCancelReason?)info.GetValue("CancelReason", typeof(ReserveCancelReason?));
			// The list comes back as the concrete list type that was written, with each table
			// restored from the same stream.
			Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			GuestsCount = (int)info.GetValue("GuestsCount", typeof(int));
			Duration = (TimeSpan)info.GetValue("Duration", typeof(TimeSpan));
			ShouldRemind = (bool)info.GetValue("ShouldRemind", typeof(bool));
			IsBanquet = (bool)info.GetValue("IsBanquet", typeof(bool));
			ExternalId = (Guid)info.GetValue("ExternalId", typeof(Guid));
			LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
			ActivityType = (string)info.GetValue("ActivityType", typeof(string));
			// Revision is carried through unchanged; nothing in this class increments it.
			Revision = (int)info.GetValue("Revision", typeof(int));
		}

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            if (info == null)
                throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Order", Order);
			info.AddValue("Client", Client);
			info.AddValue("GuestsComingTime", GuestsComingTime);
			info.AddValue("EstimatedStartTime", EstimatedStartTime);
			info.AddValue("Comment", Comment);
			info.AddValue("Status", Status);
			info.AddValue("CancelReason", CancelReason);
			// The formatter writes the list's runtime type, which must be serializable or
			// serialization fails.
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

    }
}

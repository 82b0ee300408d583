/*
 * Holds a reservation: the linked order and client, arrival and start times, duration, status with
 * an optional cancel reason, the reserved tables, the guest count and revision fields. It
 * implements both the read interface and an editor stub interface, so one object can be handed to
 * code expecting either. Serialization writes seventeen keys, Id among them, and the private
 * constructor reads each one back by name, so the two lists must stay in step.
 */
using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
    sealed class Reserve : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Brd.IReserve, IReserveStub
    {
        public Reserve(Guid id) : base(id) { }

        public IxteMex.Api.Data.Orders.IOrder Order { get; set; }

        public IxteMex.Api.Data.Brd.IClient Client { get; set; }

		/// <summary>
		/// Nullable, unlike EstimatedStartTime, so it can stay unset; a null value is stored and
		/// read back as null.
		/// </summary>
		public DateTime? GuestsComingTime { get; set; }

        public System.DateTime EstimatedStartTime { get; set; }

        public string Comment { get; set; }

        public IxteMex.Api.Data.Brd.ReserveStatus Status { get; set; }

        /// <summary>
        /// Null until a reason is set; nothing in this class links it to Status.
        /// </summary>
        public ReserveCancelReason? CancelReason { get; set; }

        /// <summary>
        /// Only code in this assembly can replace the list, while outside callers get read-only
        /// access. It stays null until assigned, and the formatter writes whatever list object is
        /// held, so that object's runtime type must itself be serializable.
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

        #region Implementation of ISerializable
        /// <summary>
        /// Reads the same seventeen keys GetObjectData writes, with Id consumed first by the base
        /// call. Value-typed keys such as GuestsCount or Duration are unboxed directly, so a
        /// missing key throws rather than falling back to a default.
        /// </summary>
        private Reserve(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            :base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Order = (IxteMex.Api.Data.Orders.IOrder)info.GetValue("Order", typeof(IxteMex.Api.Data.Orders.IOrder));
            Client = (IxteMex.Api.Data.Brd.IClient)info.GetValue("Client", typeof(IxteMex.Api.Data.Brd.IClient));
            GuestsComingTime = (DateTime?)info.GetValue("GuestsComingTime", typeof(DateTime?));
            EstimatedStartTime = (System.DateTime)info.GetValue("EstimatedStartTime", typeof(System.DateTime));
            Comment = (string)info.GetValue("Comment", typeof(string));
            Status = (IxteMex.Api.Data.Brd.ReserveStatus)info.GetValue("Status", typeof(IxteMex.Api.Data.Brd.ReserveStatus));
            CancelReason = (ReserveCancelReason?)info.GetValue("CancelReason", typeof(ReserveCancelReason?));
            Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
            GuestsCount = (int)info.GetValue("GuestsCount", typeof(int));
            Duration = (TimeSpan)info.GetValue("Duration", typeof(TimeSpan));
            ShouldRemind = (bool)info.GetValue("ShouldRemind", typeof(bool));
            IsBanquet = (bool)info.GetValue("IsBanquet", typeof(bool));
            ExternalId = (Guid)info.GetValue("ExternalId", typeof(Guid));
            LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
            ActivityType = (string)info.GetValue("ActivityType", typeof(string));
            Revision = (int)info.GetValue("Revision", typeof(int));
        }

        /// <summary>
        /// LinkDemand restricts this method to callers granted the SerializationFormatter
        /// permission.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null) throw new System.ArgumentNullException("info");
            info.AddValue("Id", Id);
            // Order and Client are added as object references, so serializing a reserve also
            // serializes the graphs behind them.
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

        #region Implementation of IEntity
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }
        #endregion
    }
}

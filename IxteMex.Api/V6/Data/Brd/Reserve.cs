/*
 * Describes a reservation entity that links an order, a client and a list of tables with timing
 * and guest data, and serializes it by hand. The private constructor passes the stored Id to the
 * Entity base, then restores the other ten properties from the keys GetObjectData writes. Adding a
 * property therefore means adding it to both lists.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.V6;
#region Using directives

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMex.Api.V6.Data.Organization.Sections;
using IxteMex.Api.V6.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Editors.Stubs;

#endregion

namespace IxteMex.Api.V6.Data.Brd
{
    [Serializable]
    internal sealed class Reserve : Entity, IReserve, ISerializable, IReserveStub
    {
		public Reserve(Guid id)
			: base(id)
        {
        }

        public IOrder  Order { get; set; }

        public IClient Client { get; set; }

        /// <summary>
        /// Nullable, unlike EstimatedStartTime; a null value round-trips as null through the
        /// DateTime? read below.
        /// </summary>
        public DateTime? GuestsComingTime { get; set; }

        public DateTime EstimatedStartTime { get; set; }

        public string Comment { get; set; }

        public ReserveStatus Status { get; set; }

        /// <summary>
        /// Code outside the assembly can only read the list; it is set by deserialization or by
        /// code inside this assembly.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<ITable> Tables { get; internal set; }

        public int GuestsCount { get; set; }

        public TimeSpan Duration { get; set; }

        public bool ShouldRemind { get; set; }

        private Reserve(SerializationInfo info, StreamingContext context)
            : base(((Guid)(info.GetValue("Id", typeof(Guid)))))
        {
            Order = (IOrder)info.GetValue("Order", typeof(IOrder));
            Client = (IClient)info.GetValue("Client", typeof(IClient));
            // Reading with typeof(DateTime?) lets a stored null come back as null instead of
            // failing the cast.
            GuestsComingTime = (DateTime?)info.GetValue("GuestsComingTime", typeof(DateTime?));
            EstimatedStartTime = (DateTime)info.GetValue("EstimatedStartTime", typeof(DateTime));
            Comment = (string)info.GetValue("Comment", typeof(string));
            Status = (ReserveStatus)info.GetValue("Status", typeof(ReserveStatus));
            // The list is restored as whatever serializable object was stored under Tables; its
            // concrete type is not fixed here.
            Tables = (System.Collections.Generic.IReadOnlyList<ITable>)info.GetValue("Tables", typeof(System.Collections.Generic.IReadOnlyList<ITable>));
            GuestsCount = (int)info.GetValue("GuestsCount", typeof(int));
            Duration = (TimeSpan)info.GetValue("Duration", typeof(TimeSpan));
            ShouldRemind = (bool)info.GetValue("ShouldRemind", typeof(bool));
        }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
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
			info.AddValue("Tables", Tables);
			info.AddValue("GuestsCount", GuestsCount);
			info.AddValue("Duration", Duration);
			info.AddValue("ShouldRemind", ShouldRemind);
		}
    }
}

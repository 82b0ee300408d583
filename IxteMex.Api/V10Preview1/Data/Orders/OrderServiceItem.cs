/*
 * Represents a service line of an order as an Entity. A service is a product billed with an
 * optional time limit and rate schedule, and its usage is recorded as a list of period entries. It
 * also has the same root-item fields as product lines: deletion state, deletion method and waiter.
 * GetObjectData writes the Id and every property under keys named like the properties. The private
 * constructor reads them back after building the Entity base from the Id.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
	using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

	[Serializable]
	internal sealed class OrderServiceItem : Entity, IOrderServiceItem, IOrderRootItem, ISerializable, IOrderRootItemStub, IOrderServiceItemStub
	{
		/// <summary>
		/// Only the Id is set; lists such as LocalTaxes and Periods stay null until code in this
		/// assembly assigns them.
		/// </summary>
		public OrderServiceItem(Guid id) : base(id)
		{
		}

		#region IOrderServiceItem Members

		public IProduct Service { get; set; }

		public String ServiceCustomName { get; set; }

		public Decimal Price { get; set; }

		public Decimal Cost { get; set; }

		/// <summary>
		/// RemainingLimitCost is a plain Decimal, so it round-trips as 0 rather than null when it
		/// has not been set.
		/// </summary>
		public Decimal RemainingLimitCost { get; set; }

		public Decimal ResultSum { get; set; }

		public Decimal? TaxPercent { get; set; }

		public Decimal? VatSum { get; set; }

		public IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

		/// <summary>
		/// A null TimeLimit is written as a null object and read back as null. A value such as 2
		/// hours is stored boxed as a TimeSpan and converted back by the Nullable cast.
		/// </summary>
		public TimeSpan? TimeLimit { get; set; }

		public Boolean IsStarted { get; set; }

		public RateSchedule RateSchedule { get; set; }

		/// <summary>
		/// Periods holds IOrderServiceItemPeriod objects. A list of OrderServiceItemPeriod entries
		/// is serialized through each entry's own GetObjectData when this item is written.
		/// </summary>
		public IReadOnlyList<IOrderServiceItemPeriod> Periods { get; internal set; }

		public IRestaurantSection Kitchen { get; set; }

		public IOrderGuestItem Guest { get; set; }

		public DateTime? PrintTime { get; set; }

		public OrderItemStatus Status { get; set; }

		#endregion

		#region IOrderRootItem Members

		public Boolean Deleted { get; set; }

		public IDeletionMethod DeletionMethod { get; set; }

		public IUser Waiter { get; set; }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// The "Id" key is read in the base call because Entity takes the Id only through its
		/// constructor. The remaining keys follow the property order, but lookup is by name.
		/// </summary>
		private OrderServiceItem(SerializationInfo info, StreamingContext context) :
			base((Guid)info.GetValue(@"Id", typeof(Guid)))
		{
			this.Service = (IProduct)info.GetValue("Service", typeof(IProduct));
			this.ServiceCustomName = (String)info.GetValue("ServiceCustomName", typeof(String));
			this.Price = (Decimal)info.GetValue("Price", typeof(Decimal));
			this.Cost = (Decimal)info.GetValue("Cost", typeof(Decimal));
			this.RemainingLimitCost = (Decimal)info.GetValue("RemainingLimitCost", typeof(Decimal));
			this.ResultSum = (Decimal)info.GetValue("ResultSum", typeof(Decimal));
			this.TaxPercent = (Decimal?)info.GetValue("TaxPercent", typeof(Decimal?));
			this.VatSum = (Decimal?)info.GetValue("VatSum", typeof(Decimal?));
			this.LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
			this.TimeLimit = (TimeSpan?)info.GetValue("TimeLimit", typeof(TimeSpan?));
			this.IsStarted = (Boolean)info.GetValue("IsStarted", typeof(Boolean));
			// RateSchedule is read as a single object, so whatever type it has must be
			// serializable for the formatter.
			this.RateSchedule = (RateSchedule)info.GetValue("RateSchedule", typeof(RateSchedule));
			this.Periods = (IReadOnlyList<IOrderServiceItemPeriod>)info.GetValue("Periods", typeof(IReadOnlyList<IOrderServiceItemPeriod>));
			this.Kitchen = (IRestaurantSection) info.GetValue("Kitchen", typeof(IRestaurantSection));
			this.Guest = (IOrderGuestItem)info.GetValue("Guest", typeof(IOrderGuestItem));
			this.PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
			this.Status = (OrderItemStatus)info.GetValue("Status", typeof(OrderItemStatus));
			this.Deleted = (Boolean)info.GetValue("Deleted", typeof(Boolean));
			this.DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
			this.Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
		}

		/// <summary>
		/// This class lists ISerializable itself, so formatters call this public method. It must
		/// write "Id" together with the other twenty keys the constructor reads.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public new void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The check runs before any write, so a null info throws ArgumentNullException with
			// nothing added.
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", this.Id);
			info.AddValue("Service", this.Service);
			info.AddValue("ServiceCustomName", this.ServiceCustomName);
			info.AddValue("Price", this.Price);
			info.AddValue("Cost", this.Cost);
			info.AddValue("RemainingLimitCost", this.RemainingLimitCost);
			info.AddValue("ResultSum", this.ResultSum);
			info.AddValue("TaxPercent", this.TaxPercent);
			info.AddValue("VatSum", this.VatSum);
			info.AddValue("LocalTaxes", this.LocalTaxes);
			info.AddValue("TimeLimit", this.TimeLimit);
			info.AddValue("IsStarted", this.IsStarted);
			info.AddValue("RateSchedule", this.RateSchedule);
			info.AddValue("Periods", this.Periods);
			info.AddValue("Kitchen", this.Kitchen);
			info.AddValue("Guest", this.Guest);
			info.AddValue("PrintTime", this.PrintTime);
			info.AddValue("Status", this.Status);
			info.AddValue("Deleted", this.Deleted);
			info.AddValue("DeletionMethod", this.DeletionMethod);
			info.AddValue("Waiter", this.Waiter);
		}

		#endregion
	}
}

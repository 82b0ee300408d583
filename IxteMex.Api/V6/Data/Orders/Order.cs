extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMexApiV6::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V6.Data.Orders
{
    /// <summary>
    /// Order record passed between processes. Its serialized form is the set of named keys written
    /// in GetObjectData and read back by the private constructor. Both lists must keep the same
    /// names and types.
    /// </summary>
    [Serializable]
	sealed class Order : Entity, 
		IOrder, 
		ISerializable
	{
		/// <summary>
		/// Only the Id is set here. The list properties stay null until a builder in this assembly
		/// fills them through their internal setters.
		/// </summary>
		public Order(Guid id) : base(id)
		{
		}

		#region IOrder Members

		public decimal FullSum
		{
			get; set;
		}

		public decimal ResultSum
		{
			get; set;
		}

		/// <summary>
		/// List properties have internal setters, so plugin code sees them read-only. They are
		/// serialized as their runtime collection objects, so every element type must itself be
		/// serializable.
		/// </summary>
		public IReadOnlyList<IDiscountItem> Discounts
		{
			get; internal set;
		}

		public IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts
		{
			get; internal set;
		}

		public IReadOnlyList<Guid> CustomerIds
		{
			get; internal set;
		}

		public IReadOnlyList<IOrderGuestItem> Guests
		{
			get; internal set;
		}

		public IReadOnlyList<IOrderRootItem> Items
		{
			get; internal set;
		}

        public IReadOnlyList<IPaymentItem> Payments
		{
			get; internal set;
		}

        public IReadOnlyList<IPaymentItem> Donations
        {
            get; internal set;
        }

        public OrderStatus Status
		{
			get; set;
		}

		public DateTime OpenTime
		{
			get; set;
		}

		/// <summary>
		/// BillTime, CloseTime, PricingTime, FiscalChequeNumber and StornedOrderId are nullable. A
		/// null is written and read back as null rather than a default value.
		/// </summary>
		public DateTime? BillTime
		{
			get; set;
		}

		public DateTime? CloseTime
		{
			get; set;
		}

		public int RepeatBillNumber
		{
			get; set;
		}

		public int? FiscalChequeNumber
		{
			get; set;
		}

		public int Number
		{
			get; set;
		}

		public IReadOnlyList<ITable> Tables
		{
			get; internal set;
		}

		public IUser Waiter
		{
			get; set;
		}

		public IUser Cashier
		{
			get; set;
		}

		public bool IsBanquetOrder
		{
			get; set;
		}

		public decimal ProcessedPaymentsSum
		{
			get; set;
		}

		public int EstimatedGuestsCount
		{
			get; set;
		}

		public IOrderType OrderType
		{
			get; set;
		}

		public String OriginName
		{
			get; set;
		}

		public String Comment
		{
			get; set;
		}

		public DateTime? PricingTime
		{
			get; set;
		}

		public IReadOnlyList<IOrderCombo> Combos
		{
			get; internal set;
		}

		public IBraratroCard51OrderInfo BraratroCard51Info
		{
			get; set;
		}

		public bool WasPrepaid
		{
			get; set;
		}

		public bool IsTopCookingPriority
		{
			get; set;
		}

		public int CookingPriority
		{
			get; set;
		}

		public IPriceCategory PriceCategory
		{
			get; set;
		}

		public String TabName
		{
			get; set;
		}

		public Guid? StornedOrderId
		{
			get; set;
		}

		public Guid LastChangedTerminalId
		{
			get; set;
		}

		public int Revision
		{
			get; set;
		}

		/// <summary>
		/// Explicit IEntity.Id forwards to the base Entity Id, the same value stored under the "Id"
		/// key.
		/// </summary>
		Guid IEntity.Id => Id;

		#endregion

		#region Serialization/Deserialization stuff

		/// <summary>
		/// Deserialization constructor, found by the formatter through reflection, so it may stay
		/// private. GetValue throws if a key is absent. Adding a field here means older payloads
		/// without that key can no longer be read, unless the read is made tolerant.
		/// </summary>
		private Order(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.FullSum = (decimal)info.GetValue("FullSum", typeof(decimal));
			this.ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
			// The requested type is the interface, so whatever concrete list was written comes
			// back as is. The cast fails if the stream holds something that does not implement the
			// interface.
			this.Discounts = (IReadOnlyList<IDiscountItem>)info.GetValue("Discounts", typeof(IReadOnlyList<IDiscountItem>));
			this.AppliedDiscounts = (IReadOnlyList<IAppliedDiscountItem>)info.GetValue("AppliedDiscounts", typeof(IReadOnlyList<IAppliedDiscountItem>));
			this.CustomerIds = (IReadOnlyList<Guid>)info.GetValue("CustomerIds", typeof(IReadOnlyList<Guid>));
			this.Guests = (IReadOnlyList<IOrderGuestItem>)info.GetValue("Guests", typeof(IReadOnlyList<IOrderGuestItem>));
			this.Items = (IReadOnlyList<IOrderRootItem>)info.GetValue("Items", typeof(IReadOnlyList<IOrderRootItem>));
			this.Payments = (IReadOnlyList<IPaymentItem>)info.GetValue("Payments", typeof(IReadOnlyList<IPaymentItem>));
            this.Donations = (IReadOnlyList<IPaymentItem>)info.GetValue("Donations", typeof(IReadOnlyList<IPaymentItem>));
            this.Status = (OrderStatus)info.GetValue("Status", typeof(OrderStatus));
			this.OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
			this.BillTime = (DateTime?)info.GetValue("BillTime", typeof(DateTime?));
			this.CloseTime = (DateTime?)info.GetValue("CloseTime", typeof(DateTime?));
			this.RepeatBillNumber = (int)info.GetValue("RepeatBillNumber", typeof(int));
			this.FiscalChequeNumber = (int?)info.GetValue("FiscalChequeNumber", typeof(int?));
			this.Number = (int)info.GetValue("Number", typeof(int));
			this.Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			this.Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
			this.Cashier = (IUser)info.GetValue("Cashier", typeof(IUser));
			this.IsBanquetOrder = (bool)info.GetValue("IsBanquetOrder", typeof(bool));
			this.ProcessedPaymentsSum = (decimal)info.GetValue("ProcessedPaymentsSum", typeof(decimal));
			this.EstimatedGuestsCount = (int)info.GetValue("EstimatedGuestsCount", typeof(int));
			this.OrderType = (IOrderType)info.GetValue("OrderType", typeof(IOrderType));
			this.OriginName = (string)info.GetValue("OriginName", typeof(string));
			this.Comment = (string)info.GetValue("Comment", typeof(string));
			this.PricingTime = (DateTime?)info.GetValue("PricingTime", typeof(DateTime?));
			this.Combos = (IReadOnlyList<IOrderCombo>)info.GetValue("Combos", typeof(IReadOnlyList<IOrderCombo>));
			this.BraratroCard51Info = (IBraratroCard51OrderInfo)info.GetValue("BraratroCard51Info", typeof(IBraratroCard51OrderInfo));
			this.WasPrepaid = (bool)info.GetValue("WasPrepaid", typeof(bool));
			this.IsTopCookingPriority = (bool)info.GetValue("IsTopCookingPriority", typeof(bool));
			this.CookingPriority = (int)info.GetValue("CookingPriority", typeof(int));
			this.PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
			// The key text must match GetObjectData exactly, including case. A rename on only one
			// side throws on read.
			this.TabName = (string)info.GetValue("TabName", typeof(String));
			this.StornedOrderId = (Guid?)info.GetValue("StornedOrderId", typeof(Guid?));
			this.LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
			this.Revision = (int)info.GetValue("Revision", typeof(int));
		}

		/// <summary>
		/// LinkDemand restricts direct callers to code granted the SerializationFormatter
		/// permission, so ordinary partially trusted code cannot dump the object's state this way.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The formatter always supplies info. The check only guards direct callers.
			if (info == null)
				throw new ArgumentNullException("info");

			// Keys are looked up by name, not by position, so their order here has no effect on
			// reading. Every key added here needs a matching read in the constructor.
			info.AddValue("Id", Id);
			info.AddValue("FullSum", this.FullSum);
			info.AddValue("ResultSum", this.ResultSum);
			// Null lists are written as null and read back as null. Consumers must not assume a
			// non-empty or even non-null list after a round trip.
			info.AddValue("Discounts", this.Discounts);
			info.AddValue("AppliedDiscounts", this.AppliedDiscounts);
			info.AddValue("CustomerIds", this.CustomerIds);
			info.AddValue("Guests", this.Guests);
			info.AddValue("Items", this.Items);
			info.AddValue("Payments", this.Payments);
			info.AddValue("Donations", this.Donations);
			info.AddValue("Status", this.Status);
			info.AddValue("OpenTime", this.OpenTime);
			info.AddValue("BillTime", this.BillTime);
			info.AddValue("CloseTime", this.CloseTime);
			info.AddValue("RepeatBillNumber", this.RepeatBillNumber);
			info.AddValue("FiscalChequeNumber", this.FiscalChequeNumber);
			info.AddValue("Number", this.Number);
			info.AddValue("Tables", this.Tables);
			info.AddValue("Waiter", this.Waiter);
			info.AddValue("Cashier", this.Cashier);
			info.AddValue("IsBanquetOrder", this.IsBanquetOrder);
			info.AddValue("ProcessedPaymentsSum", this.ProcessedPaymentsSum);
			info.AddValue("EstimatedGuestsCount", this.EstimatedGuestsCount);
			info.AddValue("OrderType", this.OrderType);
			info.AddValue("OriginName", this.OriginName);
			info.AddValue("Comment", this.Comment);
			info.AddValue("PricingTime", this.PricingTime);
			info.AddValue("Combos", this.Combos);
			info.AddValue("BraratroCard51Info", this.BraratroCard51Info);
			info.AddValue("WasPrepaid", this.WasPrepaid);
			info.AddValue("IsTopCookingPriority", this.IsTopCookingPriority);
			info.AddValue("CookingPriority", this.CookingPriority);
			info.AddValue("PriceCategory", this.PriceCategory);
			info.AddValue("TabName", this.TabName);
			info.AddValue("StornedOrderId", this.StornedOrderId);
			info.AddValue("LastChangedTerminalId", this.LastChangedTerminalId);
			info.AddValue("Revision", this.Revision);
		}

		#endregion
	}
}

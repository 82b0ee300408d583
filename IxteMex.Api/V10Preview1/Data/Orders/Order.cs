/*
 * Carries the full state of an order, which covers sums, discounts, guests, items, payments,
 * times, staff and links to other orders. It copies that state to and from a SerializationInfo one
 * field at a time. The Id belongs to the Entity base: GetObjectData writes it under "Id", and the
 * private constructor reads it first so it can pass it to the base constructor before it restores
 * the other forty-eight values. The list properties have internal setters, so only code in this
 * assembly can assign them. Every key string in the two methods must match its partner.
 */
extern alias IxteMexApiV10Preview1;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	sealed class Order : Entity, IOrder, ISerializable, IEntity, IVersionedEntity, IOrderStub
	{
		/// <summary>
		/// Only the Id is set here, so every list and reference property stays null until it is
		/// assigned.
		/// </summary>
		public Order(Guid id) : base(id)
		{
		}

		/// <summary>
		/// FullSum and ResultSum are stored as given. Nothing in this class derives ResultSum from
		/// FullSum, discounts or payments.
		/// </summary>
		public decimal FullSum { get; set; }

		public decimal ResultSum { get; set; }

		public IReadOnlyList<IDiscountItem> Discounts { get; internal set; }

		public IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; internal set; }

		/// <summary>
		/// Has the same element type as AppliedDiscounts but is kept in its own list and serialized
		/// under its own key.
		/// </summary>
		public IReadOnlyList<IAppliedDiscountItem> PaymentDiscounts { get; internal set; }

		public IReadOnlyList<Guid> CustomerIds { get; internal set; }

		public IReadOnlyList<IOrderGuestItem> Guests { get; internal set; }

		public IReadOnlyList<IOrderRootItem> Items { get; internal set; }

		public IReadOnlyList<IRemovedOrderItem> RemovedItems { get; internal set; }

		public IReadOnlyList<IPaymentItem> Payments { get; internal set; }

		public IReadOnlyList<IPaymentItem> Donations { get; internal set; }

		public OrderStatus Status { get; set; }

		public DateTime OpenTime { get; set; }

		public DateTime? BillTime { get; set; }

		public DateTime? CloseTime { get; set; }

		public int RepeatBillNumber { get; set; }

		/// <summary>
		/// Unlike the other list properties, this is a mutable IList with a public setter, so
		/// callers can change the collection in place after assigning it.
		/// </summary>
		public IList<string> FiscalChequeNumbers { get; set; }

		public bool IsFiscalizedBeforePayment { get; set; }

		public int Number { get; set; }

		public IReadOnlyList<ITable> Tables { get; internal set; }

		public IUser Waiter { get; set; }

		public IUser Cashier { get; set; }

		public Guid? ReserveId { get; set; }

		public Guid? EInvoiceOrganizationId { get; set; }

		public bool IsBanquetOrder { get; set; }

		public bool IsFastFoodOrder { get; set; }

		/// <summary>
		/// Stored apart from Payments. This class never sums the payment items to produce this
		/// value.
		/// </summary>
		public decimal ProcessedPaymentsSum { get; set; }

		public int EstimatedGuestsCount { get; set; }

		public IOrderType OrderType { get; set; }

		public string OriginName { get; set; }

		public string Comment { get; set; }

		public DateTime? PricingTime { get; set; }

		public IReadOnlyList<IOrderCombo> Combos { get; internal set; }

		public IBraratroCard51OrderInfo BraratroCard51Info { get; set; }

		public bool WasPrepaid { get; set; }

		public bool IsTopCookingPriority { get; set; }

		public int CookingPriority { get; set; }

		public IPriceCategory PriceCategory { get; set; }

		public string TabName { get; set; }

		public Guid? StornedOrderId { get; set; }

		public Guid LastChangedTerminalId { get; set; }

		public string ExternalNumber { get; set; }

		public Guid? ParentOrderId { get; set; }

		public Guid? GroupOrderId { get; set; }

		public ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }

		public VatInvoiceParameters VatInvoiceParameters { get; set; }

		public IReadOnlyDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters { get; set; }

		/// <summary>
		/// A plain stored int. Nothing in this class increments it.
		/// </summary>
		public int Revision { get; set; }

		/// <summary>
		/// The base call runs before the body, so "Id" is the first key read. This constructor is
		/// private and only the formatter reaches it, through the ISerializable pattern.
		/// </summary>
		private Order(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			FullSum = info.GetDecimal("FullSum");
			ResultSum = info.GetDecimal("ResultSum");
			Discounts = (IReadOnlyList<IDiscountItem>)info.GetValue("Discounts", typeof(IReadOnlyList<IDiscountItem>));
			AppliedDiscounts = (IReadOnlyList<IAppliedDiscountItem>)info.GetValue("AppliedDiscounts", typeof(IReadOnlyList<IAppliedDiscountItem>));
			PaymentDiscounts = (IReadOnlyList<IAppliedDiscountItem>)info.GetValue("PaymentDiscounts", typeof(IReadOnlyList<IAppliedDiscountItem>));
			CustomerIds = (IReadOnlyList<Guid>)info.GetValue("CustomerIds", typeof(IReadOnlyList<Guid>));
			Guests = (IReadOnlyList<IOrderGuestItem>)info.GetValue("Guests", typeof(IReadOnlyList<IOrderGuestItem>));
			Items = (IReadOnlyList<IOrderRootItem>)info.GetValue("Items", typeof(IReadOnlyList<IOrderRootItem>));
			RemovedItems = (IReadOnlyList<IRemovedOrderItem>)info.GetValue("RemovedItems", typeof(IReadOnlyList<IRemovedOrderItem>));
			Payments = (IReadOnlyList<IPaymentItem>)info.GetValue("Payments", typeof(IReadOnlyList<IPaymentItem>));
			Donations = (IReadOnlyList<IPaymentItem>)info.GetValue("Donations", typeof(IReadOnlyList<IPaymentItem>));
			Status = (OrderStatus)info.GetValue("Status", typeof(OrderStatus));
			OpenTime = info.GetDateTime("OpenTime");
			// Nullable values are read through GetValue with a nullable type. A stored null comes
			// back as null rather than as a default DateTime.
			BillTime = (DateTime?)info.GetValue("BillTime", typeof(DateTime?));
			CloseTime = (DateTime?)info.GetValue("CloseTime", typeof(DateTime?));
			RepeatBillNumber = info.GetInt32("RepeatBillNumber");
			FiscalChequeNumbers = (IList<string>)info.GetValue("FiscalChequeNumbers", typeof(IList<string>));
			IsFiscalizedBeforePayment = info.GetBoolean("IsFiscalizedBeforePayment");
			Number = info.GetInt32("Number");
			Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
			Cashier = (IUser)info.GetValue("Cashier", typeof(IUser));
			// The same nullable handling applies to each Guid? key. LastChangedTerminalId, further
			// down, is a plain Guid and is unboxed directly.
			ReserveId = (Guid?)info.GetValue("ReserveId", typeof(Guid?));
			EInvoiceOrganizationId = (Guid?)info.GetValue("EInvoiceOrganizationId", typeof(Guid?));
			IsBanquetOrder = info.GetBoolean("IsBanquetOrder");
			IsFastFoodOrder = info.GetBoolean("IsFastFoodOrder");
			ProcessedPaymentsSum = info.GetDecimal("ProcessedPaymentsSum");
			EstimatedGuestsCount = info.GetInt32("EstimatedGuestsCount");
			OrderType = (IOrderType)info.GetValue("OrderType", typeof(IOrderType));
			OriginName = info.GetString("OriginName");
			Comment = info.GetString("Comment");
			PricingTime = (DateTime?)info.GetValue("PricingTime", typeof(DateTime?));
			Combos = (IReadOnlyList<IOrderCombo>)info.GetValue("Combos", typeof(IReadOnlyList<IOrderCombo>));
			BraratroCard51Info = (IBraratroCard51OrderInfo)info.GetValue("BraratroCard51Info", typeof(IBraratroCard51OrderInfo));
			WasPrepaid = info.GetBoolean("WasPrepaid");
			IsTopCookingPriority = info.GetBoolean("IsTopCookingPriority");
			CookingPriority = info.GetInt32("CookingPriority");
			PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
			TabName = info.GetString("TabName");
			StornedOrderId = (Guid?)info.GetValue("StornedOrderId", typeof(Guid?));
			LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
			ExternalNumber = info.GetString("ExternalNumber");
			ParentOrderId = (Guid?)info.GetValue("ParentOrderId", typeof(Guid?));
			GroupOrderId = (Guid?)info.GetValue("GroupOrderId", typeof(Guid?));
			// ChequeAdditionalInfo and VatInvoiceParameters are read as concrete types, not
			// interfaces. The stored objects must therefore be exactly these types or convertible
			// to them.
			ChequeAdditionalInfo = (ChequeAdditionalInfo)info.GetValue("ChequeAdditionalInfo", typeof(ChequeAdditionalInfo));
			VatInvoiceParameters = (VatInvoiceParameters)info.GetValue("VatInvoiceParameters", typeof(VatInvoiceParameters));
			DetailedVatInvoiceParameters = (IReadOnlyDictionary<Guid, VatInvoiceParameters>)info.GetValue("DetailedVatInvoiceParameters", typeof(IReadOnlyDictionary<Guid, VatInvoiceParameters>));
			Revision = info.GetInt32("Revision");
		}

		/// <summary>
		/// The LinkDemand asks the immediate caller for the serialization formatter permission
		/// under code access security.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info is rejected before any value is added.
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			// The Id is written from base.Id because the Entity base owns it. The private
			// constructor reads it back first so it can call base(id).
			info.AddValue("Id", base.Id);
			info.AddValue("FullSum", FullSum);
			info.AddValue("ResultSum", ResultSum);
			// Lists are added as whole objects, so the formatter serializes whatever concrete list
			// and element types sit behind each interface. Those types must themselves be
			// serializable, or this call chain fails.
			info.AddValue("Discounts", Discounts);
			info.AddValue("AppliedDiscounts", AppliedDiscounts);
			info.AddValue("PaymentDiscounts", PaymentDiscounts);
			info.AddValue("CustomerIds", CustomerIds);
			info.AddValue("Guests", Guests);
			info.AddValue("Items", Items);
			info.AddValue("RemovedItems", RemovedItems);
			info.AddValue("Payments", Payments);
			info.AddValue("Donations", Donations);
			// Status is an enum, so it is added boxed and cast back on the reading side.
			info.AddValue("Status", Status);
			info.AddValue("OpenTime", OpenTime);
			info.AddValue("BillTime", BillTime);
			info.AddValue("CloseTime", CloseTime);
			info.AddValue("RepeatBillNumber", RepeatBillNumber);
			info.AddValue("FiscalChequeNumbers", FiscalChequeNumbers);
			info.AddValue("IsFiscalizedBeforePayment", IsFiscalizedBeforePayment);
			info.AddValue("Number", Number);
			info.AddValue("Tables", Tables);
			info.AddValue("Waiter", Waiter);
			info.AddValue("Cashier", Cashier);
			info.AddValue("ReserveId", ReserveId);
			info.AddValue("EInvoiceOrganizationId", EInvoiceOrganizationId);
			info.AddValue("IsBanquetOrder", IsBanquetOrder);
			info.AddValue("IsFastFoodOrder", IsFastFoodOrder);
			info.AddValue("ProcessedPaymentsSum", ProcessedPaymentsSum);
			info.AddValue("EstimatedGuestsCount", EstimatedGuestsCount);
			info.AddValue("OrderType", OrderType);
			info.AddValue("OriginName", OriginName);
			info.AddValue("Comment", Comment);
			info.AddValue("PricingTime", PricingTime);
			info.AddValue("Combos", Combos);
			info.AddValue("BraratroCard51Info", BraratroCard51Info);
			info.AddValue("WasPrepaid", WasPrepaid);
			info.AddValue("IsTopCookingPriority", IsTopCookingPriority);
			info.AddValue("CookingPriority", CookingPriority);
			info.AddValue("PriceCategory", PriceCategory);
			info.AddValue("TabName", TabName);
			info.AddValue("StornedOrderId", StornedOrderId);
			info.AddValue("LastChangedTerminalId", LastChangedTerminalId);
			info.AddValue("ExternalNumber", ExternalNumber);
			info.AddValue("ParentOrderId", ParentOrderId);
			info.AddValue("GroupOrderId", GroupOrderId);
			info.AddValue("ChequeAdditionalInfo", ChequeAdditionalInfo);
			info.AddValue("VatInvoiceParameters", VatInvoiceParameters);
			info.AddValue("DetailedVatInvoiceParameters", DetailedVatInvoiceParameters);
			// Revision is the last of the forty-nine values written, and it matches the last key
			// the constructor reads.
			info.AddValue("Revision", Revision);
		}

		/// <summary>
		/// This explicit IEntity.Id returns base.Id, so code that holds the order as an IEntity
		/// sees the same Id that is serialized under "Id".
		/// </summary>
		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.UI;

using IOrderSIP = IxteMex.Api.Data.Orders.IOrder;
using IDiscountItemSIP = IxteMex.Api.Data.Orders.IDiscountItem;
using IAppliedDiscountItemSIP = IxteMex.Api.Data.Orders.IAppliedDiscountItem;
using IOrderGuestItemSIP = IxteMex.Api.Data.Orders.IOrderGuestItem;
using IOrderRootItemSIP = IxteMex.Api.Data.Orders.IOrderRootItem;
using IRemovedOrderItemSIP = IxteMex.Api.Data.Orders.IRemovedOrderItem;
using IPriceCategorySIP = IxteMex.Api.Data.Orders.IPriceCategory;
using IOrderComboSIP = IxteMex.Api.Data.Orders.IOrderCombo;

#if !CROSSPLATFORM
using System.Security.Permissions;
#endif

namespace IxteMex.Api.V10.Data.Orders
{
	[Serializable]
	sealed class Order: Api.Data.Entity, IOrderSIP, ISerializable, IOrderStub
	{
		public Order(Guid id) : base(id) {}

		#region IOrder Members

		public decimal FullSum { get; set; }

		public decimal ResultSum { get; set; }

		public IReadOnlyList<IDiscountItemSIP> Discounts { get; internal set; }

		public IReadOnlyList<IAppliedDiscountItemSIP> AppliedDiscounts { get; internal set; }

		public IReadOnlyList<IAppliedDiscountItemSIP> PaymentDiscounts { get; internal set; }

		public IReadOnlyList<Guid> CustomerIds { get; internal set; }

		public IReadOnlyList<IOrderGuestItemSIP> Guests { get; internal set; }

		public IReadOnlyList<IOrderRootItemSIP> Items { get; internal set; }

		public IReadOnlyList<IRemovedOrderItemSIP> RemovedItems { get; internal set; }

		public IReadOnlyList<IPaymentItem> Payments { get; internal set; }

		public IReadOnlyList<IPaymentItem> Donations { get; internal set; }

		public OrderStatus Status { get; set; }

		public DateTime OpenTime { get; set; }

		public DateTime? BillTime { get; set; }

		public DateTime? CloseTime { get; set; }

		public int RepeatBillNumber { get; set; }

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

		public decimal ProcessedPaymentsSum { get; set; }

		public int EstimatedGuestsCount { get; set; }

		public IOrderType OrderType { get; set; }

		public string OriginName { get; set; }

		public string Comment { get; set; }

		public DateTime? PricingTime { get; set; }

		public IReadOnlyList<IOrderComboSIP> Combos { get; internal set; }

		public IBraratroCard51OrderInfo BraratroCard51Info { get; set; }

		public bool WasPrepaid { get; set; }

		public bool IsTopCookingPriority { get; set; }

		public int CookingPriority { get; set; }

		public IPriceCategorySIP PriceCategory { get; set; }

		public string TabName { get; set; }

		public Guid? StornedOrderId { get; set; }

		public Guid LastChangedTerminalId { get; set; }

		public string ExternalNumber { get; set; }

		public Guid? ParentOrderId { get; set; }

		public Guid? GroupOrderId { get; set; }
        #endregion
        public ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }

		/// <inheritdoc/>
		public VatInvoiceParameters VatInvoiceParameters { get; set; }

		/// <inheritdoc/>
		public IReadOnlyDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters { get; set; }

		/// <inheritdoc/>
		public int Revision { get; set; }

		Guid IEntity.Id
		{
			get { return base.Id; }
		}

		#region ISerializable Members

		/// <summary>
		/// Конструктор для десериализации
		/// </summary>
		/// <param name="info">Данные десериализации</param>
		/// <param name="context">Контекст десериализации</param>
		Order(SerializationInfo info, StreamingContext context): base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			FullSum = (decimal)info.GetValue("FullSum", typeof(decimal));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
			Discounts = (IReadOnlyList<IDiscountItemSIP>)info.GetValue("Discounts", typeof(IReadOnlyList<IDiscountItemSIP>));
			AppliedDiscounts = (IReadOnlyList<IAppliedDiscountItemSIP>)info.GetValue("AppliedDiscounts", typeof(IReadOnlyList<IAppliedDiscountItemSIP>));
			PaymentDiscounts = (IReadOnlyList<IAppliedDiscountItemSIP>)info.GetValue("PaymentDiscounts", typeof(IReadOnlyList<IAppliedDiscountItemSIP>));
			CustomerIds = (IReadOnlyList<Guid>)info.GetValue("CustomerIds", typeof(IReadOnlyList<Guid>));
			Guests = (IReadOnlyList<IOrderGuestItemSIP>)info.GetValue("Guests", typeof(IReadOnlyList<IOrderGuestItemSIP>));
			Items = (IReadOnlyList<IOrderRootItemSIP>)info.GetValue("Items", typeof(IReadOnlyList<IOrderRootItemSIP>));
			RemovedItems = (IReadOnlyList<IRemovedOrderItemSIP>)info.GetValue("RemovedItems", typeof(IReadOnlyList<IRemovedOrderItemSIP>));
			Payments = (IReadOnlyList<IPaymentItem>)info.GetValue("Payments", typeof(IReadOnlyList<IPaymentItem>));
			Donations = (IReadOnlyList<IPaymentItem>)info.GetValue("Donations", typeof(IReadOnlyList<IPaymentItem>));
			Status = (OrderStatus)info.GetValue("Status", typeof(OrderStatus));
			OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
			BillTime = (DateTime?)info.GetValue("BillTime", typeof(DateTime?));
			CloseTime = (DateTime?)info.GetValue("CloseTime", typeof(DateTime?));
			RepeatBillNumber = (int)info.GetValue("RepeatBillNumber", typeof(int));
			FiscalChequeNumbers = (IList<string>)info.GetValue("FiscalChequeNumbers", typeof(IList<string>));
			IsFiscalizedBeforePayment = (bool)info.GetValue("IsFiscalizedBeforePayment", typeof(bool));
			Number = (int)info.GetValue("Number", typeof(int));
			Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
			Cashier = (IUser)info.GetValue("Cashier", typeof(IUser));
			ReserveId = (Guid?)info.GetValue("ReserveId", typeof(Guid?));
			EInvoiceOrganizationId = (Guid?)info.GetValue("EInvoiceOrganizationId", typeof(Guid?));
			IsBanquetOrder = (bool)info.GetValue("IsBanquetOrder", typeof(bool));
			IsFastFoodOrder = (bool)info.GetValue("IsFastFoodOrder", typeof(bool));
			ProcessedPaymentsSum = (decimal)info.GetValue("ProcessedPaymentsSum", typeof(decimal));
			EstimatedGuestsCount = (int)info.GetValue("EstimatedGuestsCount", typeof(int));
			OrderType = (IOrderType)info.GetValue("OrderType", typeof(IOrderType));
			OriginName = (string)info.GetValue("OriginName", typeof(string));
			Comment = (string)info.GetValue("Comment", typeof(string));
			PricingTime = (DateTime?)info.GetValue("PricingTime", typeof(DateTime?));
			Combos = (IReadOnlyList<IOrderComboSIP>)info.GetValue("Combos", typeof(IReadOnlyList<IOrderComboSIP>));
			BraratroCard51Info = (IBraratroCard51OrderInfo)info.GetValue("BraratroCard51Info", typeof(IBraratroCard51OrderInfo));
			WasPrepaid = (bool)info.GetValue("WasPrepaid", typeof(bool));
			IsTopCookingPriority = (bool)info.GetValue("IsTopCookingPriority", typeof(bool));
			CookingPriority = (int)info.GetValue("CookingPriority", typeof(int));
			PriceCategory = (IPriceCategorySIP)info.GetValue("PriceCategory", typeof(IPriceCategorySIP));
			TabName = (string)info.GetValue("TabName", typeof(string));
			StornedOrderId = (Guid?)info.GetValue("StornedOrderId", typeof(Guid?));
			LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
			ExternalNumber = (string)info.GetValue("ExternalNumber", typeof(string));
			ParentOrderId = (Guid?)info.GetValue("ParentOrderId", typeof(Guid?));
			GroupOrderId = (Guid?)info.GetValue("GroupOrderId", typeof(Guid?));
			ChequeAdditionalInfo = (ChequeAdditionalInfo)info.GetValue("ChequeAdditionalInfo", typeof(ChequeAdditionalInfo));
			VatInvoiceParameters = (VatInvoiceParameters)info.GetValue("VatInvoiceParameters", typeof(VatInvoiceParameters));
			DetailedVatInvoiceParameters = (IReadOnlyDictionary<Guid, VatInvoiceParameters>)info.GetValue("DetailedVatInvoiceParameters", typeof(IReadOnlyDictionary<Guid, VatInvoiceParameters>));
			Revision = (int)info.GetValue("Revision", typeof(int));
		}

		/// <summary>
		/// Заполнить данными для сериализации
		/// </summary>
		/// <param name="info">Данные сериализации</param>
		/// <param name="context">Контекст сериализации</param>
		#if !CROSSPLATFORM
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		#endif
	    public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Id", Id);
			info.AddValue("FullSum", FullSum);
			info.AddValue("ResultSum", ResultSum);
			info.AddValue("Discounts", Discounts);
			info.AddValue("AppliedDiscounts", AppliedDiscounts);
			info.AddValue("PaymentDiscounts", PaymentDiscounts);
			info.AddValue("CustomerIds", CustomerIds);
			info.AddValue("Guests", Guests);
			info.AddValue("Items", Items);
			info.AddValue("RemovedItems", RemovedItems);
			info.AddValue("Payments", Payments);
			info.AddValue("Donations", Donations);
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
			info.AddValue("Revision", Revision);
		}

		#endregion
	}
}

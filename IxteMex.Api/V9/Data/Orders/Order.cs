/*
 * Represents an order entity as a flat set of stored properties for sums, discounts, items,
 * guests, payments, times, staff and related ids, and round-trips all of them through a
 * hand-written ISerializable implementation. The identifier lives in the Entity base and is fixed
 * by the constructor, while every other value lives in this class. GetObjectData writes each
 * property under a string key. The private constructor first reads the identifier for the base
 * constructor, then restores the rest by the same keys. Nothing here computes or cross-checks
 * values: sums, counts and lists hold whatever was assigned.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V9.Data.Orders
{
    /// <summary>
    /// Entity supplies the Id. The class lists IEntity again so it can give that interface an
    /// explicit Id that returns the base value.
    /// </summary>
    [Serializable]
    internal sealed class Order : Entity, IOrder, ISerializable, IEntity, IVersionedEntity, IOrderStub
    {
        /// <summary>
        /// The only public way to create an order. The id is fixed here, and every other property
        /// keeps its default until assigned: null for references and lists, zero or false for value
        /// types.
        /// </summary>
        public Order(Guid id) : base(id) {}

        #region IOrder Members

        /// <summary>
        /// FullSum and ResultSum are plain stored values. Nothing in this class derives ResultSum
        /// from FullSum, discounts or items, so both must be set by whoever builds the order.
        /// </summary>
        public decimal FullSum { get; set; }

        public decimal ResultSum { get; set; }

        /// <summary>
        /// Collection properties like this one have internal setters, so only code in this assembly
        /// can replace the list, and outside callers can only read it as a read-only list.
        /// </summary>
        public IReadOnlyList<IDiscountItem> Discounts { get; internal set; }

        public IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; internal set; }

        public IReadOnlyList<IAppliedDiscountItem> PaymentDiscounts { get; internal set; }

        public IReadOnlyList<Guid> CustomerIds { get; internal set; }

        public IReadOnlyList<IOrderGuestItem> Guests { get; internal set; }

        public IReadOnlyList<IOrderRootItem> Items { get; internal set; }

        public IReadOnlyList<IRemovedOrderItem> RemovedItems { get; internal set; }

        public IReadOnlyList<IPaymentItem> Payments { get; internal set; }

        public IReadOnlyList<IPaymentItem> Donations { get; internal set; }

        public OrderStatus Status { get; set; }

        public DateTime OpenTime { get; set; }

        /// <summary>
        /// BillTime, CloseTime and PricingTime are nullable and may stay null. A null is written as
        /// null and read back as null.
        /// </summary>
        public DateTime? BillTime { get; set; }

        public DateTime? CloseTime { get; set; }

        public int RepeatBillNumber { get; set; }

        /// <summary>
        /// Unlike the read-only lists, this one has a public setter and a mutable IList type, so
        /// callers may replace it or change its contents.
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
        /// Stored separately from Payments; it is not summed from that list here.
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
        
        /// <summary>
        /// Explicit implementation so IEntity.Id resolves to the base identifier, the same value
        /// GetObjectData writes under the "Id" key.
        /// </summary>
        Guid IEntity.Id => base.Id;

        public string ExternalNumber { get; set; }

        public Guid? ParentOrderId { get; set; }

        public Guid? GroupOrderId { get; set; }

        public ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }

        public VatInvoiceParameters VatInvoiceParameters { get; set; }

        public IReadOnlyDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters { get; set; }

        /// <summary>
        /// A plain stored counter; the class does not change it when other properties change.
        /// </summary>
        public int Revision { get; set; }
        
        #endregion

        #region ISerializable Members

        /// <summary>
        /// The base constructor runs before this body, so the identifier has to be read inside the
        /// base call. The remaining properties are then read by key, and each name must match the
        /// one used in GetObjectData. GetValue throws when a key is missing, so data written
        /// without any one of these names cannot be loaded.
        /// </summary>
        private Order(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            FullSum = (decimal)info.GetValue("FullSum", typeof(decimal));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            // Lists come back as whatever concrete type was written, cast to the interface. A list
            // written as null comes back as null.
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
            OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
            // A nullable that was null is stored as null, and casting null to DateTime? gives an
            // empty value instead of throwing.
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
            Combos = (IReadOnlyList<IOrderCombo>)info.GetValue("Combos", typeof(IReadOnlyList<IOrderCombo>));
            BraratroCard51Info = (IBraratroCard51OrderInfo)info.GetValue("BraratroCard51Info", typeof(IBraratroCard51OrderInfo));
            WasPrepaid = (bool)info.GetValue("WasPrepaid", typeof(bool));
            IsTopCookingPriority = (bool)info.GetValue("IsTopCookingPriority", typeof(bool));
            CookingPriority = (int)info.GetValue("CookingPriority", typeof(int));
            PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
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
        /// Requires the immediate caller to hold serialization formatter permission where code
        /// access security is enforced.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Without this check, a null info would fail on the first AddValue with a less
            // specific exception.
            if (info == null)
                throw new ArgumentNullException("info");

            // Order has no Id of its own apart from the explicit IEntity one, so the identifier
            // comes from the base class. It must be stored under "Id" so the serialization
            // constructor's base call can find it.
            info.AddValue("Id", base.Id);
            // Entries are looked up by name on reading, so their order here need not match the
            // constructor. Every reference value added here, including list elements, must itself
            // be serializable or the formatter fails.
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
            // A new property needs an AddValue here and a GetValue in the serialization
            // constructor under the same key. Otherwise its value is silently dropped, or loading
            // throws.
            info.AddValue("Revision", Revision);
        }

        #endregion

    }
}

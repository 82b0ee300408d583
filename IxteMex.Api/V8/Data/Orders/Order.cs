/*
 * Holds the state of one order as a set of properties and lets it be saved and restored through
 * .NET custom serialization. GetObjectData writes every property under a string key, and the
 * private SerializationInfo constructor reads the same keys back in the same order and casts each
 * value to the declared type. The Id goes to the base Entity constructor rather than to a
 * property. A property is kept only if both methods name it with the same key and type. The extern
 * alias points the using directives at the V8 assembly, and the IEntity alias picks that
 * assembly's IEntity.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IEntity = IxteMexApiV8::IxteMex.Api.Data.Common.IEntity;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Data.Orders
{

    /// <summary>
    /// Because the class is Serializable and implements ISerializable, a formatter calls
    /// GetObjectData when saving and the private SerializationInfo constructor when loading. It
    /// does not copy fields automatically.
    /// </summary>
    [Serializable]
    internal sealed class Order : Entity, IOrder, ISerializable, IEntity, IVersionedEntity, IOrderStub {

        /// <summary>
        /// Passes Guid.Empty to the base Entity, so an order built this way has an all-zero Id
        /// until something else sets one.
        /// </summary>
        private Order()
            : base(Guid.Empty) {
        }

        /// <summary>
        /// The Id belongs to the base Entity. None of the other properties are set, so the
        /// collections start out null.
        /// </summary>
        public Order(Guid id)
            : base(id) {
        }

        //для сериализации
        #region serialization

        private Order(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof (Guid))) {
            // The Id has already been read in the base constructor call. Each GetValue looks up
            // its key and converts the value to the given type, and a missing key throws. Each
            // cast must match the type that GetObjectData stored, or the unboxing fails.
            FullSum = (decimal) info.GetValue("FullSum", typeof (decimal));
            ResultSum = (decimal) info.GetValue("ResultSum", typeof (decimal));
            Discounts = (IReadOnlyList<IDiscountItem>) info.GetValue("Discounts", typeof (IReadOnlyList<IDiscountItem>));
            AppliedDiscounts = (IReadOnlyList<IAppliedDiscountItem>) info.GetValue("AppliedDiscounts", typeof(IReadOnlyList<IAppliedDiscountItem>));
            // The read for CustomerIds sits on the same line as PaymentDiscounts but is a separate
            // statement, so it still restores that key.
            PaymentDiscounts = (IReadOnlyList<IAppliedDiscountItem>) info.GetValue("PaymentDiscounts", typeof (IReadOnlyList<IAppliedDiscountItem>));            CustomerIds = (IReadOnlyList<Guid>) info.GetValue("CustomerIds", typeof (IReadOnlyList<Guid>));
            Guests = (IReadOnlyList<IOrderGuestItem>) info.GetValue("Guests", typeof (IReadOnlyList<IOrderGuestItem>));
            Items = (IReadOnlyList<IOrderRootItem>) info.GetValue("Items", typeof (IReadOnlyList<IOrderRootItem>));
            RemovedItems = (IReadOnlyList<IRemovedOrderItem>) info.GetValue("RemovedItems", typeof (IReadOnlyList<IRemovedOrderItem>));
            Payments = (IReadOnlyList<IPaymentItem>) info.GetValue("Payments", typeof (IReadOnlyList<IPaymentItem>));
            Donations = (IReadOnlyList<IPaymentItem>) info.GetValue("Donations", typeof (IReadOnlyList<IPaymentItem>));
            Status = (OrderStatus) info.GetValue("Status", typeof (OrderStatus));
            OpenTime = (DateTime) info.GetValue("OpenTime", typeof (DateTime));
            // The nullable types are read as DateTime?, so a null that was written comes back as
            // null and is not converted to a default date.
            BillTime = (DateTime?) info.GetValue("BillTime", typeof (DateTime?));
            CloseTime = (DateTime?) info.GetValue("CloseTime", typeof (DateTime?));
            RepeatBillNumber = (int) info.GetValue("RepeatBillNumber", typeof (int));
            // This is the one collection read into a settable IList<int> rather than an
            // IReadOnlyList.
            FiscalChequeNumbers = (IList<int>) info.GetValue("FiscalChequeNumbers", typeof (IList<int>));
            Number = (int) info.GetValue("Number", typeof (int));
            Tables = (IReadOnlyList<ITable>) info.GetValue("Tables", typeof (IReadOnlyList<ITable>));
            Waiter = (IUser) info.GetValue("Waiter", typeof (IUser));
            Cashier = (IUser) info.GetValue("Cashier", typeof (IUser));
            Reserve = (IReserve) info.GetValue("Reserve", typeof (IReserve));
            IsBanquetOrder = (bool) info.GetValue("IsBanquetOrder", typeof (bool));
            IsFastFoodOrder = (bool) info.GetValue("IsFastFoodOrder", typeof (bool));
            ProcessedPaymentsSum = (decimal) info.GetValue("ProcessedPaymentsSum", typeof (decimal));
            EstimatedGuestsCount = (int) info.GetValue("EstimatedGuestsCount", typeof (int));
            OrderType = (IOrderType) info.GetValue("OrderType", typeof (IOrderType));
            OriginName = (string) info.GetValue("OriginName", typeof (string));
            Comment = (string) info.GetValue("Comment", typeof (string));
            PricingTime = (DateTime?) info.GetValue("PricingTime", typeof (DateTime?));
            Combos = (IReadOnlyList<IOrderCombo>) info.GetValue("Combos", typeof(IReadOnlyList<IOrderCombo>));
            BraratroCard51Info = (IBraratroCard51OrderInfo) info.GetValue("BraratroCard51Info", typeof(IBraratroCard51OrderInfo));
            WasPrepaid = (bool) info.GetValue("WasPrepaid", typeof (bool));
            IsTopCookingPriority = (bool) info.GetValue("IsTopCookingPriority", typeof (bool));
            CookingPriority = (int) info.GetValue("CookingPriority", typeof (int));
            PriceCategory = (IPriceCategory) info.GetValue("PriceCategory", typeof (IPriceCategory));
            TabName = (string) info.GetValue("TabName", typeof (string));
            StornedOrderId = (Guid?) info.GetValue("StornedOrderId", typeof (Guid?));
            // Unlike the other identifiers, this one is a non-nullable Guid, so the stored value
            // must be an actual Guid.
            LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
            ExternalNumber = (string) info.GetValue("ExternalNumber", typeof (string));
            ParentOrderId = (Guid?) info.GetValue("ParentOrderId", typeof (Guid?));
            GroupOrderId = (Guid?)info.GetValue("GroupOrderId", typeof(Guid?));
            // This is read as the concrete ChequeAdditionalInfo type, not an interface, so the
            // stored object must be of that type.
            ChequeAdditionalInfo = (ChequeAdditionalInfo)info.GetValue("ChequeAdditionalInfo", typeof(ChequeAdditionalInfo));
            // This is the last key read. If a key is added here, GetObjectData must write it too,
            // and data saved without it will fail to load because GetValue throws on missing
            // names.
            Revision = (int)info.GetValue("Revision", typeof(int));
        }

        /// <summary>
        /// Under code access security, the LinkDemand requires the immediate caller to hold the
        /// SerializationFormatter permission before it can call this method.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            // A null info is rejected before any value is written.
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            // The Id comes from the base Entity, matching the constructor, which passes it to
            // base.
            info.AddValue("Id", Id);
            info.AddValue("FullSum", FullSum);
            info.AddValue("ResultSum", ResultSum);
            // The lists and interface-typed values are added as object references. The formatter
            // then serializes the objects behind them, so those runtime types must be serializable
            // by the formatter in use.
            info.AddValue("Discounts", Discounts);
            info.AddValue("AppliedDiscounts", AppliedDiscounts);
            info.AddValue("PaymentDiscounts", PaymentDiscounts);
            info.AddValue("CustomerIds", CustomerIds);
            info.AddValue("Guests", Guests);
            info.AddValue("Items", Items);
            info.AddValue("RemovedItems", RemovedItems);
            info.AddValue("Payments", Payments);
            info.AddValue("Donations", Donations);
            // The enum is stored as an OrderStatus value, and the constructor unboxes it back as
            // the same type.
            info.AddValue("Status", Status);
            info.AddValue("OpenTime", OpenTime);
            info.AddValue("BillTime", BillTime);
            info.AddValue("CloseTime", CloseTime);
            info.AddValue("RepeatBillNumber", RepeatBillNumber);
            // This writes the same list instance that the property holds, so later changes to the
            // list before serialization finishes are included.
            info.AddValue("FiscalChequeNumbers", FiscalChequeNumbers);
            info.AddValue("Number", Number);
            info.AddValue("Tables", Tables);
            info.AddValue("Waiter", Waiter);
            info.AddValue("Cashier", Cashier);
            info.AddValue("Reserve", Reserve);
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
            // The keys and their order match the constructor one to one. Adding, renaming or
            // removing a property needs a matching change in both places.
            info.AddValue("Revision", Revision);
        }

        #endregion

        #region changeable
        /// <summary>
        /// The sums have public setters, while the collection properties below can only be replaced
        /// by code in this assembly.
        /// </summary>
        public decimal FullSum { get; set; }
        public decimal ResultSum { get; set; }
        /// <summary>
        /// The internal setter lets assembly code swap in a whole new list. Callers outside the
        /// assembly only see the read-only view.
        /// </summary>
        public IReadOnlyList<IDiscountItem> Discounts { get; internal set;}
        public IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; internal set; }

        public IReadOnlyList<IAppliedDiscountItem> PaymentDiscounts { get; internal set; }

        public IReadOnlyList<Guid> CustomerIds { get; internal set; }

        public IReadOnlyList<IOrderGuestItem> Guests { get; internal set; }

        public IReadOnlyList<IOrderRootItem> Items { get; internal set; }

        public IReadOnlyList<IRemovedOrderItem> RemovedItems { get; internal set; }

        public IReadOnlyList<IPaymentItem> Payments { get; internal set; }

        public IReadOnlyList<IPaymentItem> Donations { get; internal set; }

        /// <summary>
        /// This explicit implementation answers IEntity.Id from the base Entity, for the IEntity
        /// aliased to the V8 assembly.
        /// </summary>
        Guid IEntity.Id { get { return base.Id; } }

        /// <summary>
        /// Status, OpenTime, BillTime and CloseTime are all freely settable. Nothing here checks
        /// that they agree with each other.
        /// </summary>
        public OrderStatus Status { get; set; }
        public DateTime OpenTime { get; set; }
        public DateTime? BillTime { get; set; }
        public DateTime? CloseTime { get; set; }

        public int RepeatBillNumber { get; set; }

        /// <summary>
        /// This is the only list with a public setter and a mutable interface, so callers can both
        /// replace it and add to it.
        /// </summary>
        public IList<int> FiscalChequeNumbers { get; set; }

        public int Number { get; set; }

        public IReadOnlyList<ITable> Tables { get; internal set; }

        public IUser Waiter { get; set; }

        public IUser Cashier { get; set; }

        public IReserve Reserve { get; set; }

        /// <summary>
        /// This is an independent flag. Nothing here stops it and IsFastFoodOrder from being true
        /// at the same time.
        /// </summary>
        public bool IsBanquetOrder { get; set; }

        /// <summary>
        /// Заказ оформлен на кассе быстрого питания
        /// </summary>
        public bool IsFastFoodOrder { get; set; }

        public decimal ProcessedPaymentsSum { get; set; }

        public int EstimatedGuestsCount { get; set; }

        public IOrderType OrderType { get; set; }

        public string OriginName { get; set; }

        public string Comment { get; set; }

        public DateTime? PricingTime { get; set; }

        /// <summary>
        /// Combos follows the same rule as the other lists: it is read-only to callers and
        /// replaceable only inside the assembly.
        /// </summary>
        public IReadOnlyList<IOrderCombo> Combos { get; internal set; }

        public IBraratroCard51OrderInfo BraratroCard51Info { get; set; }

        public bool WasPrepaid { get; set; }

        public bool IsTopCookingPriority { get; set; }

        public int CookingPriority { get; set; }

        public IPriceCategory PriceCategory { get; set; }

        public string TabName { get; set; }

        /// <summary>
        /// StornedOrderId, ParentOrderId and GroupOrderId are nullable, so null means no linked
        /// order, and serialization keeps that null.
        /// </summary>
        public Guid? StornedOrderId { get; set; }

        /// <summary>
        /// This is a plain Guid, so an order that was never assigned a terminal keeps Guid.Empty.
        /// </summary>
        public Guid LastChangedTerminalId { get; set; }

        public string ExternalNumber { get; set; }

        public Guid? ParentOrderId { get; set; }

        public Guid? GroupOrderId { get; set; }

        public ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }

        /// <summary>
        /// Revision is an ordinary settable int. Nothing in this class increments it when other
        /// properties change.
        /// </summary>
        public int Revision { get; set; }

        #endregion
    }
}

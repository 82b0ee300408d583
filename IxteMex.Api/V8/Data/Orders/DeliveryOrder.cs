/*
 * Holds a delivery order's fields as flat settable properties on an Entity keyed by a Guid, and
 * carries them through .NET runtime serialization. GetObjectData writes the Id and then every
 * property declared here under a key spelled like the property. The private constructor reads
 * those keys back, giving Id to the Entity base and assigning the rest in the same order. The two
 * methods share nothing but those key strings and the types passed to GetValue, so a property that
 * is added, renamed or retyped has to change in both places.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Data.Orders
{
    /// <summary>
    /// [Serializable] together with ISerializable makes a runtime formatter call GetObjectData to
    /// write and the private SerializationInfo constructor to read, instead of copying fields
    /// itself; the class is sealed, so no subclass has to add keys of its own.
    /// </summary>
    [Serializable]
    internal sealed class DeliveryOrder : Entity, IDeliveryOrder, ISerializable
    {
        #region Construction

        /// <summary>
        /// Creates an order with only its identity set. Reference and nullable properties start
        /// null, value types start at their defaults, such as 0 for Number and DateTime.MinValue
        /// for OpenTime, and the list properties stay null until assembly code assigns them.
        /// </summary>
        public DeliveryOrder(Guid id) : base(id)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Every property below is a plain auto-property with no checks, so any combination of
        /// values can be set; this class keeps none of the times, sums or counts consistent with
        /// one another.
        /// </summary>
        public Guid? SourceId { get; set; }
        /// <summary>
        /// DeliveryId is a non-nullable Guid, so when it is never set it holds Guid.Empty and is
        /// written and read back as that rather than as null, unlike SourceId above.
        /// </summary>
        public Guid DeliveryId { get; set; }
        public IClient Client { get; set; }
        public IUser Courier { get; set; }
        public IExternalCourierServiceData ExternalCourierServiceData { get; set; }
        public IUser DeliveryOperator { get; set; }
        public bool IsCourierSelectedManually { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
        public IDeliveryCancelCause CancelCause { get; set; }
        public string CancelComment { get; set; }
        public DateTime? CancelTime { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string ClientName { get; set; }
        public string Comment { get; set; }
        public IAddress Address { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime ExpectedDeliverTime { get; set; }
        public DateTime? ConfirmTime { get; set; }
        public DateTime? CookingFinishTime { get; set; }
        public DateTime? PrintTime { get; set; }
        public DateTime? SendTime { get; set; }
        public DateTime? ActualDeliverTime { get; set; }
        public DateTime? DeliveryCloseTime { get; set; }
        public DateTime? PredictedCookingCompleteTime { get; set; }
        public DateTime? PredictedDeliveryTime { get; set; }
        public bool IsPrintedBillActual { get; set; }
        public TimeSpan? Duration { get; set; }
        public string CafeAddress { get; set; }
        public bool HasProblem { get; set; }
        public string ProblemComment { get; set; }
        public bool SplitBetweenPersons { get; set; }
        public IMarketingSource MarketingSource { get; set; }
        /// <summary>
        /// Latitude and Longitude are independent double? values; nothing here requires both to be
        /// set together.
        /// </summary>
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string Zone { get; set; }
        /// <summary>
        /// IndexInCourierRoute is nullable, so an order where it is unset restores null rather than
        /// 0.
        /// </summary>
        public int? IndexInCourierRoute { get; set; }
        public bool IsCustomerAuthorizedInBraratroBiz { get; set; }
        public string LastVerifiedDeliveryRestrictionsHash { get; set; }
        public string CustomApiData { get; set; }
        public TimeSpan? ExpectedDuration { get; set; }
        public Guid? MovedToDeliveryId { get; set; }
        public Guid? MovedFromDeliveryId { get; set; }
        public Guid? MovedToTerminalGroupId { get; set; }
        public Guid? MovedFromTerminalGroupId { get; set; }
        public decimal FullSum { get; set; }
        public decimal ResultSum { get; set; }
        /// <summary>
        /// The list properties have internal setters, so code outside this assembly can read them
        /// but cannot replace them; the deserialization constructor assigns them directly.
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
        public DateTime? BillTime { get; set; }
        public DateTime? CloseTime { get; set; }
        public int RepeatBillNumber { get; set; }
        /// <summary>
        /// FiscalChequeNumbers differs from the other lists: it is typed as IList with a public
        /// setter, so any caller can replace it.
        /// </summary>
        public IList<Int32> FiscalChequeNumbers { get; set; }
        public int Number { get; set; }
        /// <summary>
        /// Tables is written with the IxteMexApiV8 alias, as OrderType is, so both resolve to the
        /// interfaces in the assembly referenced under that alias; the GetValue calls below name
        /// the same qualified types.
        /// </summary>
        public IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable> Tables { get; internal set; }
        public IUser Waiter { get; set; }
        public IUser Cashier { get; set; }
        public IReserve Reserve { get; set; }
        public bool IsBanquetOrder { get; set; }
        public bool IsFastFoodOrder { get; set; }
        public decimal ProcessedPaymentsSum { get; set; }
        public int EstimatedGuestsCount { get; set; }
        public IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType OrderType { get; set; }
        public string OriginName { get; set; }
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
        /// <summary>
        /// Revision is stored and restored as given; nothing in this class changes it.
        /// </summary>
        public int Revision { get; set; }

        #endregion

        #region Serialization

        /// <summary>
        /// The LinkDemand asks, under code access security, that code linking to GetObjectData hold
        /// permission to act as a serialization formatter; on runtimes that do not enforce code
        /// access security it has no effect.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The null check comes first, so a missing SerializationInfo raises
            // ArgumentNullException naming info instead of failing on the first AddValue call.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Each value is stored under a key equal to its property name. The order of the
            // AddValue calls does not matter, because the constructor looks values up by key, but
            // each key may be added only once or AddValue throws.
            info.AddValue("Id", Id);
            // A nullable value such as SourceId is stored as null when it is empty and comes back
            // as null. When it is set, it comes back as the same Guid.
            info.AddValue("SourceId", SourceId);
            info.AddValue("DeliveryId", DeliveryId);
            // Reference-typed values such as Client are stored as the objects themselves, so the
            // formatter serializes whatever runtime type each one holds, and that type must itself
            // be serializable or the whole write fails.
            info.AddValue("Client", Client);
            info.AddValue("Courier", Courier);
            info.AddValue("ExternalCourierServiceData", ExternalCourierServiceData);
            info.AddValue("DeliveryOperator", DeliveryOperator);
            info.AddValue("IsCourierSelectedManually", IsCourierSelectedManually);
            info.AddValue("DeliveryStatus", DeliveryStatus);
            info.AddValue("CancelCause", CancelCause);
            info.AddValue("CancelComment", CancelComment);
            info.AddValue("CancelTime", CancelTime);
            info.AddValue("Phone", Phone);
            info.AddValue("Email", Email);
            info.AddValue("ClientName", ClientName);
            info.AddValue("Comment", Comment);
            info.AddValue("Address", Address);
            info.AddValue("CreateTime", CreateTime);
            info.AddValue("ExpectedDeliverTime", ExpectedDeliverTime);
            info.AddValue("ConfirmTime", ConfirmTime);
            info.AddValue("CookingFinishTime", CookingFinishTime);
            info.AddValue("PrintTime", PrintTime);
            info.AddValue("SendTime", SendTime);
            info.AddValue("ActualDeliverTime", ActualDeliverTime);
            info.AddValue("DeliveryCloseTime", DeliveryCloseTime);
            info.AddValue("PredictedCookingCompleteTime", PredictedCookingCompleteTime);
            info.AddValue("PredictedDeliveryTime", PredictedDeliveryTime);
            info.AddValue("IsPrintedBillActual", IsPrintedBillActual);
            info.AddValue("Duration", Duration);
            info.AddValue("CafeAddress", CafeAddress);
            info.AddValue("HasProblem", HasProblem);
            info.AddValue("ProblemComment", ProblemComment);
            info.AddValue("SplitBetweenPersons", SplitBetweenPersons);
            info.AddValue("MarketingSource", MarketingSource);
            info.AddValue("Latitude", Latitude);
            info.AddValue("Longitude", Longitude);
            info.AddValue("Zone", Zone);
            info.AddValue("IndexInCourierRoute", IndexInCourierRoute);
            info.AddValue("IsCustomerAuthorizedInBraratroBiz", IsCustomerAuthorizedInBraratroBiz);
            info.AddValue("LastVerifiedDeliveryRestrictionsHash", LastVerifiedDeliveryRestrictionsHash);
            info.AddValue("CustomApiData", CustomApiData);
            info.AddValue("ExpectedDuration", ExpectedDuration);
            info.AddValue("MovedToDeliveryId", MovedToDeliveryId);
            info.AddValue("MovedFromDeliveryId", MovedFromDeliveryId);
            info.AddValue("MovedToTerminalGroupId", MovedToTerminalGroupId);
            info.AddValue("MovedFromTerminalGroupId", MovedFromTerminalGroupId);
            info.AddValue("FullSum", FullSum);
            info.AddValue("ResultSum", ResultSum);
            // The lists are stored as the list objects the properties hold. A null list is written
            // and restored as null, and an empty list comes back empty, so readers must handle
            // both.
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
            // Revision is the last key. A value added here but not read in the constructor is
            // ignored on restore, while a key read there but never added here makes
            // deserialization throw.
            info.AddValue("Revision", Revision);
        }

        /// <summary>
        /// Formatters locate this private constructor by its (SerializationInfo, StreamingContext)
        /// signature. The Id key is read inside the base call, so it is fetched before any property
        /// is assigned.
        /// </summary>
        private DeliveryOrder(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            // Each GetValue asks for the type declared on the property, and the result is cast
            // back; for a nullable key like SourceId, a stored null casts to an empty Guid?.
            SourceId = (Guid?)info.GetValue("SourceId", typeof(Guid?));
            // Non-nullable value keys such as DeliveryId must hold a value: unboxing a null into
            // Guid throws NullReferenceException, and an absent key throws SerializationException
            // from GetValue.
            DeliveryId = (Guid) info.GetValue("DeliveryId", typeof (Guid));
            // Interface-typed keys like Client request the interface type, so any stored object
            // that implements IClient is accepted, and a stored null yields a null Client.
            Client = (IClient) info.GetValue("Client", typeof (IClient));
            Courier = (IUser) info.GetValue("Courier", typeof (IUser));
            ExternalCourierServiceData = (IExternalCourierServiceData)info.GetValue("ExternalCourierServiceData", typeof(IExternalCourierServiceData));
            DeliveryOperator = (IUser) info.GetValue("DeliveryOperator", typeof (IUser));
            IsCourierSelectedManually = (bool) info.GetValue("IsCourierSelectedManually", typeof (bool));
            DeliveryStatus = (DeliveryStatus) info.GetValue("DeliveryStatus", typeof (DeliveryStatus));
            CancelCause = (IDeliveryCancelCause) info.GetValue("CancelCause", typeof (IDeliveryCancelCause));
            CancelComment = (string) info.GetValue("CancelComment", typeof (string));
            CancelTime = (DateTime?) info.GetValue("CancelTime", typeof (DateTime?));
            Phone = (string) info.GetValue("Phone", typeof (string));
            Email = (string) info.GetValue("Email", typeof (string));
            ClientName = (string) info.GetValue("ClientName", typeof (string));
            Comment = (string) info.GetValue("Comment", typeof (string));
            Address = (IAddress) info.GetValue("Address", typeof (IAddress));
            // CreateTime and ExpectedDeliverTime are plain DateTime, so an order written with them
            // unset restores DateTime.MinValue rather than null.
            CreateTime = (DateTime) info.GetValue("CreateTime", typeof (DateTime));
            ExpectedDeliverTime = (DateTime) info.GetValue("ExpectedDeliverTime", typeof (DateTime));
            ConfirmTime = (DateTime?) info.GetValue("ConfirmTime", typeof (DateTime?));
            CookingFinishTime = (DateTime?) info.GetValue("CookingFinishTime", typeof (DateTime?));
            PrintTime = (DateTime?) info.GetValue("PrintTime", typeof (DateTime?));
            SendTime = (DateTime?) info.GetValue("SendTime", typeof (DateTime?));
            ActualDeliverTime = (DateTime?) info.GetValue("ActualDeliverTime", typeof (DateTime?));
            DeliveryCloseTime = (DateTime?) info.GetValue("DeliveryCloseTime", typeof (DateTime?));
            PredictedCookingCompleteTime = (DateTime?) info.GetValue("PredictedCookingCompleteTime", typeof (DateTime?));
            PredictedDeliveryTime = (DateTime?) info.GetValue("PredictedDeliveryTime", typeof (DateTime?));
            IsPrintedBillActual = (bool) info.GetValue("IsPrintedBillActual", typeof (bool));
            Duration = (TimeSpan?) info.GetValue("Duration", typeof (TimeSpan?));
            CafeAddress = (string) info.GetValue("CafeAddress", typeof (string));
            HasProblem = (bool) info.GetValue("HasProblem", typeof (bool));
            ProblemComment = (string) info.GetValue("ProblemComment", typeof (string));
            SplitBetweenPersons = (bool) info.GetValue("SplitBetweenPersons", typeof (bool));
            MarketingSource = (IMarketingSource) info.GetValue("MarketingSource", typeof (IMarketingSource));
            Latitude = (double?) info.GetValue("Latitude", typeof (double?));
            Longitude = (double?) info.GetValue("Longitude", typeof (double?));
            Zone = (string)info.GetValue("Zone", typeof(string));
            IndexInCourierRoute = (int?) info.GetValue("IndexInCourierRoute", typeof (int?));
            IsCustomerAuthorizedInBraratroBiz = (bool) info.GetValue("IsCustomerAuthorizedInBraratroBiz", typeof (bool));
            LastVerifiedDeliveryRestrictionsHash = (string) info.GetValue("LastVerifiedDeliveryRestrictionsHash", typeof (string));
            CustomApiData = (string) info.GetValue("CustomApiData", typeof (string));
            ExpectedDuration = (TimeSpan?) info.GetValue("ExpectedDuration", typeof (TimeSpan?));
            MovedToDeliveryId = (Guid?) info.GetValue("MovedToDeliveryId", typeof (Guid?));
            MovedFromDeliveryId = (Guid?) info.GetValue("MovedFromDeliveryId", typeof (Guid?));
            MovedToTerminalGroupId = (Guid?) info.GetValue("MovedToTerminalGroupId", typeof (Guid?));
            MovedFromTerminalGroupId = (Guid?) info.GetValue("MovedFromTerminalGroupId", typeof (Guid?));
            // FullSum is read as decimal, so a stored 12.50 restores as 12.50 without the
            // floating-point rounding that Latitude and Longitude, being double?, can show.
            FullSum = (decimal) info.GetValue("FullSum", typeof (decimal));
            ResultSum = (decimal) info.GetValue("ResultSum", typeof (decimal));
            // List keys are cast to IReadOnlyList of the element interface, so the stored object
            // must implement that interface, as a List or array of that element type does;
            // otherwise the read fails, and null stays null.
            Discounts = (IReadOnlyList<IDiscountItem>) info.GetValue("Discounts", typeof (IReadOnlyList<IDiscountItem>));
            AppliedDiscounts = (IReadOnlyList<IAppliedDiscountItem>) info.GetValue("AppliedDiscounts", typeof (IReadOnlyList<IAppliedDiscountItem>));
            PaymentDiscounts = (IReadOnlyList<IAppliedDiscountItem>) info.GetValue("PaymentDiscounts", typeof (IReadOnlyList<IAppliedDiscountItem>));
            CustomerIds = (IReadOnlyList<Guid>) info.GetValue("CustomerIds", typeof (IReadOnlyList<Guid>));
            Guests = (IReadOnlyList<IOrderGuestItem>) info.GetValue("Guests", typeof (IReadOnlyList<IOrderGuestItem>));
            Items = (IReadOnlyList<IOrderRootItem>) info.GetValue("Items", typeof (IReadOnlyList<IOrderRootItem>));
            RemovedItems = (IReadOnlyList<IRemovedOrderItem>) info.GetValue("RemovedItems", typeof (IReadOnlyList<IRemovedOrderItem>));
            Payments = (IReadOnlyList<IPaymentItem>) info.GetValue("Payments", typeof (IReadOnlyList<IPaymentItem>));
            Donations = (IReadOnlyList<IPaymentItem>) info.GetValue("Donations", typeof (IReadOnlyList<IPaymentItem>));
            Status = (OrderStatus) info.GetValue("Status", typeof (OrderStatus));
            OpenTime = (DateTime) info.GetValue("OpenTime", typeof (DateTime));
            BillTime = (DateTime?) info.GetValue("BillTime", typeof (DateTime?));
            CloseTime = (DateTime?) info.GetValue("CloseTime", typeof (DateTime?));
            RepeatBillNumber = (int) info.GetValue("RepeatBillNumber", typeof (int));
            // FiscalChequeNumbers is read as IList<int> to match its property type. The list
            // restored here is the formatter's reconstruction of the stored list, not the writer's
            // instance.
            FiscalChequeNumbers = (IList<int>) info.GetValue("FiscalChequeNumbers", typeof (IList<int>));
            Number = (int) info.GetValue("Number", typeof (int));
            // GetValue and the cast name the same alias-qualified interface as the Tables
            // property, so the restored object has to implement the interface from the
            // IxteMexApiV8 assembly.
            Tables = (IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable>) info.GetValue("Tables", typeof (IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable>));
            Waiter = (IUser) info.GetValue("Waiter", typeof (IUser));
            Cashier = (IUser) info.GetValue("Cashier", typeof (IUser));
            Reserve = (IReserve) info.GetValue("Reserve", typeof (IReserve));
            IsBanquetOrder = (bool) info.GetValue("IsBanquetOrder", typeof (bool));
            IsFastFoodOrder = (bool) info.GetValue("IsFastFoodOrder", typeof (bool));
            ProcessedPaymentsSum = (decimal) info.GetValue("ProcessedPaymentsSum", typeof (decimal));
            EstimatedGuestsCount = (int) info.GetValue("EstimatedGuestsCount", typeof (int));
            OrderType = (IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType) info.GetValue("OrderType", typeof (IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType));
            OriginName = (string) info.GetValue("OriginName", typeof (string));
            PricingTime = (DateTime?) info.GetValue("PricingTime", typeof (DateTime?));
            Combos = (IReadOnlyList<IOrderCombo>) info.GetValue("Combos", typeof (IReadOnlyList<IOrderCombo>));
            BraratroCard51Info = (IBraratroCard51OrderInfo) info.GetValue("BraratroCard51Info", typeof (IBraratroCard51OrderInfo));
            WasPrepaid = (bool) info.GetValue("WasPrepaid", typeof (bool));
            IsTopCookingPriority = (bool) info.GetValue("IsTopCookingPriority", typeof (bool));
            CookingPriority = (int) info.GetValue("CookingPriority", typeof (int));
            PriceCategory = (IPriceCategory) info.GetValue("PriceCategory", typeof (IPriceCategory));
            TabName = (string) info.GetValue("TabName", typeof (string));
            StornedOrderId = (Guid?) info.GetValue("StornedOrderId", typeof (Guid?));
            // LastChangedTerminalId is a non-nullable Guid, so an order written while it was unset
            // restores Guid.Empty, not null.
            LastChangedTerminalId = (Guid) info.GetValue("LastChangedTerminalId", typeof (Guid));
            ExternalNumber = (string) info.GetValue("ExternalNumber", typeof (string));
            ParentOrderId = (Guid?) info.GetValue("ParentOrderId", typeof (Guid?));
            GroupOrderId = (Guid?) info.GetValue("GroupOrderId", typeof (Guid?));
            // ChequeAdditionalInfo is requested as its concrete type rather than an interface, so
            // the stored object must be that type or convertible to it.
            ChequeAdditionalInfo = (ChequeAdditionalInfo)info.GetValue("ChequeAdditionalInfo", typeof (ChequeAdditionalInfo));
            // Revision is read last. Because lookups go by key, moving this line earlier would
            // change nothing.
            Revision = (int)info.GetValue("Revision", typeof(int));
        }

        #endregion
    }
}

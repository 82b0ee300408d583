/*
 * Holds the full state of one delivery order behind the IDeliveryOrder interface, and copies that
 * state in and out of .NET serialization. The public constructor sets only the identity, and every
 * other value is put in afterwards through the properties. GetObjectData writes the Id and the
 * properties into a SerializationInfo, each under a string key equal to its property name. The
 * private constructor reads them back by the same keys, so the key names and value types on the
 * two sides must stay matched. The explicit IEntity.Id member maps the interface's identity onto
 * the Id inherited from the base entity.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Marking the type Serializable as well as implementing ISerializable lets a runtime formatter
    /// accept it, then call GetObjectData when writing and the private SerializationInfo
    /// constructor when reading, instead of copying fields by itself.
    /// </summary>
    [Serializable]
    internal sealed class DeliveryOrder : IxteMex.Api.Data.Entity, IDeliveryOrder, ISerializable
    {
        /// <summary>
        /// Only the identity is set here and handed to the base entity. Every other property keeps
        /// its default until a caller assigns it: references and lists are null, flags are false,
        /// numbers are zero, and the non-nullable times are default(DateTime).
        /// </summary>
        public DeliveryOrder(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// Nullable Guids such as this one are written as a boxed null when empty, and the
        /// constructor casts them back to Guid?, so an absent value survives a round trip.
        /// </summary>
        public Guid? SourceId { get; set; }

        /// <summary>
        /// These are plain auto-properties with public setters and no checks. Any combination of
        /// delivery status, times and references can be stored, and nothing here keeps them
        /// consistent with one another.
        /// </summary>
        public Guid DeliveryId { get; set; }
        public IClient Client { get; set; }
        public IUser Courier { get; set; }
        public IExternalCourierServiceData ExternalCourierServiceData { get; set; }
        public IUser DeliveryOperator { get; set; }
        public bool IsCourierSelectedManually { get; set; }
        /// <summary>
        /// This delivery status is separate from the order Status declared further down. Both are
        /// written and read under their own keys, so they can differ.
        /// </summary>
        public DeliveryStatus DeliveryStatus { get; set; }
        public IDeliveryCancelCause CancelCause { get; set; }
        public string CancelComment { get; set; }
        public DateTime? CancelTime { get; set; }
        public string Phone { get; set; }
        public string PhoneExtension { get; set; }
        public string Email { get; set; }
        public string ClientName { get; set; }
        public string Comment { get; set; }
        public IAddress Address { get; set; }
        /// <summary>
        /// CreateTime and ExpectedDeliverTime are not nullable, so an object whose times were never
        /// assigned serializes them as default(DateTime). The later times are nullable and can be
        /// empty.
        /// </summary>
        public DateTime CreateTime { get; set; }
        public DateTime ExpectedDeliverTime { get; set; }
        public DateTime? ConfirmTime { get; set; }
        public DateTime? CookingFinishTime { get; set; }
        public DateTime? PrintTime { get; set; }
        public DateTime? PackedTime { get; set; }
        public DateTime? SendTime { get; set; }
        public DateTime? ActualDeliverTime { get; set; }
        public DateTime? DeliveryCloseTime { get; set; }
        public DateTime? PredictedCookingCompleteTime { get; set; }
        public DateTime? PredictedDeliveryTime { get; set; }
        public bool IsPrintedBillActual { get; set; }
        public TimeSpan? Duration { get; set; }
        public bool FixedRestrictions { get; set; }
        public string CafeAddress { get; set; }
        public bool HasProblem { get; set; }
        public string ProblemComment { get; set; }
        public bool SplitBetweenPersons { get; set; }
        public IMarketingSource MarketingSource { get; set; }
        /// <summary>
        /// Latitude and Longitude are independent nullable doubles, so one can be set while the
        /// other is null.
        /// </summary>
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string Zone { get; set; }
        public int? IndexInCourierRoute { get; set; }
        public bool IsCustomerAuthorizedInBraratroBiz { get; set; }
        public string LastVerifiedDeliveryRestrictionsHash { get; set; }
        public string CustomApiData { get; set; }

        /// <summary>
        /// This block of nullable values is written with AddValue and read with the matching
        /// nullable type. A null stored on one side is restored as null on the other.
        /// </summary>
        public TimeSpan? ExpectedDuration { get; set; }
        public Guid? MovedToDeliveryId { get; set; }
        public Guid? MovedFromDeliveryId { get; set; }
        public Guid? MovedToTerminalGroupId { get; set; }
        public Guid? MovedFromTerminalGroupId { get; set; }
        public bool? IsAsap { get; set; }
        public DateTime? EstimatedTimeOfArrival { get; set; }

        /// <summary>
        /// FullSum and ResultSum are decimals that are stored and restored as given. Nothing in
        /// this class computes them from Items, Discounts or Payments.
        /// </summary>
        public decimal FullSum { get; set; }
        public decimal ResultSum { get; set; }
        /// <summary>
        /// The collections below have internal setters, so only code in this assembly can replace
        /// them. They are exposed as read-only list interfaces and stay null until assigned.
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
        /// Unlike the other collections, FiscalChequeNumbers has a public setter and is typed as
        /// IList, so any caller can replace it. Its interface also allows entries to be added.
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
        public decimal ProcessedPaymentsSum { get; set; }
        public int EstimatedGuestsCount { get; set; }
        public IOrderType OrderType { get; set; }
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
        public VatInvoiceParameters VatInvoiceParameters { get; set; }
        /// <summary>
        /// This maps Guid keys to VatInvoiceParameters alongside the single VatInvoiceParameters
        /// value above. Both are serialized under separate keys.
        /// </summary>
        public IReadOnlyDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters { get; set; }

        /// <summary>
        /// Revision is stored and round-tripped like any other value, and nothing in this class
        /// changes it.
        /// </summary>
        public int Revision { get; set; }

        /// <summary>
        /// This constructor is the deserialization entry point and is private because only the
        /// formatter calls it. The Id is read inside the base-constructor call because the base
        /// entity needs it before the body runs. SerializationInfo.GetValue throws
        /// SerializationException when a key is missing, so a stream without any one of these keys
        /// fails to load.
        /// </summary>
        private DeliveryOrder(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Each read names the same key and type that GetObjectData used for the same property.
            // Because lookup is by name, the order of these reads does not matter, but the key
            // spelling does.
            SourceId = (Guid?)info.GetValue("SourceId", typeof (Guid?));
            DeliveryId = (Guid)info.GetValue("DeliveryId", typeof(Guid));
            Client = (IClient)info.GetValue("Client", typeof(IClient));
            Courier = (IUser)info.GetValue("Courier", typeof(IUser));
            ExternalCourierServiceData = (IExternalCourierServiceData)info.GetValue("ExternalCourierServiceData", typeof(IExternalCourierServiceData));
            DeliveryOperator = (IUser)info.GetValue("DeliveryOperator", typeof(IUser));
            // A bool read is cast straight to bool, so the stored value must be present and of
            // that type. Unlike the nullable reads, there is no null case here.
            IsCourierSelectedManually = (bool)info.GetValue("IsCourierSelectedManually", typeof(bool));
            // Enum values come back as the boxed enum written by GetObjectData and are unboxed
            // with a cast to the same enum type.
            DeliveryStatus = (DeliveryStatus)info.GetValue("DeliveryStatus", typeof(DeliveryStatus));
            CancelCause = (IDeliveryCancelCause)info.GetValue("CancelCause", typeof(IDeliveryCancelCause));
            CancelComment = (string)info.GetValue("CancelComment", typeof(string));
            CancelTime = (DateTime?)info.GetValue("CancelTime", typeof(DateTime?));
            Phone = (string)info.GetValue("Phone", typeof(string));
            PhoneExtension = (string)info.GetValue("PhoneExtension", typeof(string));
            Email = (string)info.GetValue("Email", typeof(string));
            ClientName = (string)info.GetValue("ClientName", typeof(string));
            Comment = (string)info.GetValue("Comment", typeof(string));
            Address = (IAddress)info.GetValue("Address", typeof(IAddress));
            CreateTime = (DateTime)info.GetValue("CreateTime", typeof(DateTime));
            ExpectedDeliverTime = (DateTime)info.GetValue("ExpectedDeliverTime", typeof(DateTime));
            ConfirmTime = (DateTime?)info.GetValue("ConfirmTime", typeof(DateTime?));
            CookingFinishTime = (DateTime?)info.GetValue("CookingFinishTime", typeof(DateTime?));
            PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
            PackedTime = (DateTime?)info.GetValue("PackedTime", typeof(DateTime?));
            SendTime = (DateTime?)info.GetValue("SendTime", typeof(DateTime?));
            ActualDeliverTime = (DateTime?)info.GetValue("ActualDeliverTime", typeof(DateTime?));
            DeliveryCloseTime = (DateTime?)info.GetValue("DeliveryCloseTime", typeof(DateTime?));
            PredictedCookingCompleteTime = (DateTime?)info.GetValue("PredictedCookingCompleteTime", typeof(DateTime?));
            PredictedDeliveryTime = (DateTime?)info.GetValue("PredictedDeliveryTime", typeof(DateTime?));
            IsPrintedBillActual = (bool)info.GetValue("IsPrintedBillActual", typeof(bool));
            Duration = (TimeSpan?)info.GetValue("Duration", typeof(TimeSpan?));
            FixedRestrictions = (bool)info.GetValue("FixedRestrictions", typeof(bool));
            CafeAddress = (string)info.GetValue("CafeAddress", typeof(string));
            HasProblem = (bool)info.GetValue("HasProblem", typeof(bool));
            ProblemComment = (string)info.GetValue("ProblemComment", typeof(string));
            SplitBetweenPersons = (bool)info.GetValue("SplitBetweenPersons", typeof(bool));
            MarketingSource = (IMarketingSource)info.GetValue("MarketingSource", typeof(IMarketingSource));
            Latitude = (double?)info.GetValue("Latitude", typeof(double?));
            Longitude = (double?)info.GetValue("Longitude", typeof(double?));
            Zone = (string)info.GetValue("Zone", typeof(string));
            IndexInCourierRoute = (int?)info.GetValue("IndexInCourierRoute", typeof(int?));
            IsCustomerAuthorizedInBraratroBiz = (bool)info.GetValue("IsCustomerAuthorizedInBraratroBiz", typeof(bool));
            LastVerifiedDeliveryRestrictionsHash = (string)info.GetValue("LastVerifiedDeliveryRestrictionsHash", typeof(string));
            CustomApiData = (string)info.GetValue("CustomApiData", typeof(string));

            ExpectedDuration = (TimeSpan?)info.GetValue("ExpectedDuration", typeof(TimeSpan?));
            MovedToDeliveryId = (Guid?)info.GetValue("MovedToDeliveryId", typeof(Guid?));
            MovedFromDeliveryId = (Guid?)info.GetValue("MovedFromDeliveryId", typeof(Guid?));
            MovedToTerminalGroupId = (Guid?)info.GetValue("MovedToTerminalGroupId", typeof(Guid?));
            MovedFromTerminalGroupId = (Guid?)info.GetValue("MovedFromTerminalGroupId", typeof(Guid?));
            IsAsap = (bool?)info.GetValue("IsAsap", typeof(bool?));
            EstimatedTimeOfArrival = (DateTime?)info.GetValue("EstimatedTimeOfArrival", typeof(DateTime?));

            // Money values are read back as decimal, matching the decimal AddValue overload used
            // when writing, so no precision is lost by converting through double.
            FullSum = (decimal)info.GetValue("FullSum", typeof(decimal));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            // The list objects restored here are whatever concrete types the formatter wrote for
            // the original lists. The formatter must be able to serialize that runtime type. A
            // null list is written as null and restored as null.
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
            BillTime = (DateTime?)info.GetValue("BillTime", typeof(DateTime?));
            CloseTime = (DateTime?)info.GetValue("CloseTime", typeof(DateTime?));
            RepeatBillNumber = (int)info.GetValue("RepeatBillNumber", typeof(int));
            // FiscalChequeNumbers comes back as an IList<string>, keeping the mutable interface it
            // had before serialization.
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
            PricingTime = (DateTime?)info.GetValue("PricingTime", typeof(DateTime?));
            Combos = (IReadOnlyList<IOrderCombo>)info.GetValue("Combos", typeof(IReadOnlyList<IOrderCombo>));
            BraratroCard51Info = (IBraratroCard51OrderInfo)info.GetValue("BraratroCard51Info", typeof(IBraratroCard51OrderInfo));
            WasPrepaid = (bool)info.GetValue("WasPrepaid", typeof(bool));
            IsTopCookingPriority = (bool)info.GetValue("IsTopCookingPriority", typeof(bool));
            CookingPriority = (int)info.GetValue("CookingPriority", typeof(int));
            PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
            TabName = (string)info.GetValue("TabName", typeof(string));
            StornedOrderId = (Guid?)info.GetValue("StornedOrderId", typeof(Guid?));
            // LastChangedTerminalId is a non-nullable Guid, so an unset value round-trips as
            // Guid.Empty rather than null.
            LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
            ExternalNumber = (string)info.GetValue("ExternalNumber", typeof(string));
            ParentOrderId = (Guid?)info.GetValue("ParentOrderId", typeof(Guid?));
            GroupOrderId = (Guid?)info.GetValue("GroupOrderId", typeof(Guid?));
            ChequeAdditionalInfo = (ChequeAdditionalInfo)info.GetValue("ChequeAdditionalInfo", typeof(ChequeAdditionalInfo));
            VatInvoiceParameters = (VatInvoiceParameters)info.GetValue("VatInvoiceParameters", typeof(VatInvoiceParameters));
            // The dictionary is restored as whatever concrete type was written under this key and
            // then cast to the read-only dictionary interface.
            DetailedVatInvoiceParameters = (IReadOnlyDictionary<Guid, VatInvoiceParameters>)info.GetValue("DetailedVatInvoiceParameters", typeof(IReadOnlyDictionary<Guid, VatInvoiceParameters>));

            // Revision is the last key read. Any key added to GetObjectData needs a matching read
            // here, or the value is silently lost when the object is restored.
            Revision = (int)info.GetValue("Revision", typeof(int));
        }

        /// <summary>
        /// Under code access security, this LinkDemand requires the immediate caller to hold the
        /// serialization-formatter permission before it can link to this method. Runtimes that do
        /// not enforce code access security ignore the attribute.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The null check comes before any AddValue call, so a null info fails at once with the
            // parameter name rather than with a null reference partway through writing.
            if (info == null) { throw new ArgumentNullException("info"); }

            // Id is written first under the key that the private constructor reads in its
            // base-constructor call. The remaining keys follow the same grouping as the reads.
            info.AddValue("Id", Id);
            // Passing a nullable value boxes it, so an empty SourceId is stored as null under its
            // key rather than being omitted. The later GetValue call therefore still finds the
            // key.
            info.AddValue("SourceId", SourceId);
            info.AddValue("DeliveryId", DeliveryId);
            info.AddValue("Client", Client);
            info.AddValue("Courier", Courier);
            info.AddValue("ExternalCourierServiceData", ExternalCourierServiceData);
            info.AddValue("DeliveryOperator", DeliveryOperator);
            info.AddValue("IsCourierSelectedManually", IsCourierSelectedManually);
            // The enum is stored as a boxed enum value of its own type, which is the type the
            // constructor casts back to.
            info.AddValue("DeliveryStatus", DeliveryStatus);
            info.AddValue("CancelCause", CancelCause);
            info.AddValue("CancelComment", CancelComment);
            info.AddValue("CancelTime", CancelTime);
            info.AddValue("Phone", Phone);
            info.AddValue("PhoneExtension", PhoneExtension);
            info.AddValue("Email", Email);
            info.AddValue("ClientName", ClientName);
            info.AddValue("Comment", Comment);
            info.AddValue("Address", Address);
            info.AddValue("CreateTime", CreateTime);
            info.AddValue("ExpectedDeliverTime", ExpectedDeliverTime);
            info.AddValue("ConfirmTime", ConfirmTime);
            info.AddValue("CookingFinishTime", CookingFinishTime);
            info.AddValue("PrintTime", PrintTime);
            info.AddValue("PackedTime", PackedTime);
            info.AddValue("SendTime", SendTime);
            info.AddValue("ActualDeliverTime", ActualDeliverTime);
            info.AddValue("DeliveryCloseTime", DeliveryCloseTime);
            info.AddValue("PredictedCookingCompleteTime", PredictedCookingCompleteTime);
            info.AddValue("PredictedDeliveryTime", PredictedDeliveryTime);
            info.AddValue("IsPrintedBillActual", IsPrintedBillActual);
            info.AddValue("Duration", Duration);
            info.AddValue("FixedRestrictions", FixedRestrictions);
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
            info.AddValue("IsAsap", IsAsap);
            info.AddValue("EstimatedTimeOfArrival", EstimatedTimeOfArrival);

            info.AddValue("FullSum", FullSum);
            info.AddValue("ResultSum", ResultSum);
            // The lists are added as objects, and the formatter then serializes their runtime
            // types and contents as part of the same object graph.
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
            // FiscalChequeNumbers is written as the list instance a caller may have assigned
            // through the public setter, with whatever contents it holds at this moment.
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
            // The dictionary is added as a single object, so its entries are serialized together
            // with it by the formatter.
            info.AddValue("DetailedVatInvoiceParameters", DetailedVatInvoiceParameters);

            // Revision is written last, matching the last read in the deserialization constructor.
            // Adding or renaming a key here requires the same change there.
            info.AddValue("Revision", Revision);
        }

        /// <summary>
        /// This explicitly implements the Id member of IEntity from the aliased assembly, which is
        /// a separate interface member. It is visible only through an IEntity reference.
        /// </summary>
        Guid IxteMexApiV10::IxteMex.Api.Data.Common.IEntity.Id
        {
            // The getter returns the Id inherited from the base entity, which the constructors set
            // and this class never changes.
            get { return Id; }
        }
    }
}

/*
 * Holds a delivery order's data (customer, courier, delivery times, cancel and problem details)
 * together with the same order-level fields that Order keeps, and round-trips all of it through
 * .NET runtime serialization. GetObjectData writes every property, plus the Id inherited from
 * Entity, under a key equal to the property name. The private constructor reads each of those keys
 * back with the same declared type. The two methods form one contract: a key written but not read
 * is lost on the way back, and a key read but not written makes deserialization throw.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Organization;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.Data.Payments;
using IxteMexApiV5::IxteMex.Api.V5.Data.Payments;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// The class is sealed, so its deserialization constructor can stay private. [Serializable] is
    /// still needed alongside ISerializable for the formatter to accept the type.
    /// </summary>
    [Serializable]
    internal sealed class DeliveryOrder : Entity, IDeliveryOrder, ISerializable
    {
        /// <summary>
        /// The id goes to Entity, which owns the Id property that GetObjectData writes. Every other
        /// property keeps its default until set, so the lists start as null rather than empty.
        /// </summary>
        public DeliveryOrder(Guid id) : base(id) { }

        #region IDeliveryOrder Members

        /// <summary>
        /// Nullable, so an unset source is stored as null and restored as null rather than as
        /// Guid.Empty.
        /// </summary>
        public Guid? SourceId { get; set; }

        public Guid DeliveryId { get; set; }

        public IClient Client { get; set; }

        public IUser Courier { get; set; }

        public IUser DeliveryOperator { get; set; }

        public bool IsCourierSelectedManually { get; set; }

        public DeliveryStatus DeliveryStatus { get; set; }

        public IDeliveryCancelCause CancelCause { get; set; }

        public string CancelComment { get; set; }

        /// <summary>
        /// The nullable times stay null until set. GetObjectData stores that null as it is, and the
        /// constructor's cast back to DateTime? yields null again: a CancelTime never set comes
        /// back null, not DateTime.MinValue.
        /// </summary>
        public DateTime? CancelTime { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string Comment { get; set; }

        public IAddress Address { get; set; }

        /// <summary>
        /// Non-nullable, so an unset CreateTime or ExpectedDeliverTime is written as
        /// default(DateTime), which is DateTime.MinValue, and is restored as that value.
        /// </summary>
        public DateTime CreateTime { get; set; }

        public DateTime ExpectedDeliverTime { get; set; }

        public DateTime? ConfirmTime { get; set; }

        public DateTime? CookingFinishTime { get; set; }

        public DateTime? PrintTime { get; set; }

        public DateTime? SendTime { get; set; }

        public DateTime? ActualDeliverTime { get; set; }

        public DateTime? CloseTime { get; set; }

        public DateTime? PredictedCookingCompleteTime { get; set; }
        
        public DateTime? PredictedDeliveryTime { get; set; }

        public bool IsPrintedBillActual { get; set; }

        /// <summary>
        /// A nullable TimeSpan; like the nullable times, null round-trips as null.
        /// </summary>
        public TimeSpan? Duration { get; set; }

        public bool HasProblem { get; set; }

        public string ProblemComment { get; set; }

        public bool SplitBetweenPersons { get; set; }

        public IMarketingSource MarketingSource { get; set; }

        /// <summary>
        /// Latitude and Longitude are independent nullables, and nothing in this class keeps them
        /// set or unset together.
        /// </summary>
        public double? Latitude { get; set; }

        public double? Longitude { get; set; }
        
        public int? IndexInCourierRoute { get; set; }

        public bool IsCustomerAuthorizedInBraratroNet { get; set; }

        public bool IsCustomerAuthorizedInBraratroBiz { get; set; }

        /// <summary>
        /// Stored and restored as an opaque string; nothing in this class computes or checks it.
        /// </summary>
        public string LastVerifiedDeliveryRestrictionsHash { get; set; }
        #endregion

        #region IOrder Members

        /// <summary>
        /// These members repeat Order's, and GetObjectData writes them under the same key names
        /// Order uses.
        /// </summary>
        public decimal FullSum { get; set; }

        public decimal ResultSum { get; set; }

        /// <summary>
        /// Only the getter is public. The setter is internal, so code in this assembly, such as the
        /// deserialization constructor, assigns the list.
        /// </summary>
        public IReadOnlyList<IDiscountItem> Discounts { get; internal set; }

        public IReadOnlyList<Guid> CustomerIds { get; internal set; }

        public IReadOnlyList<IOrderGuestItem> Guests { get; internal set; }

        public IReadOnlyList<IOrderRootItem> Items { get; internal set; }

        public IReadOnlyList<IPaymentItem> Payments { get; internal set; }

        public OrderStatus Status { get; set; }

        public DateTime OpenTime { get; set; }

        public DateTime? BillTime { get; set; }

        public int? FiscalChequeNumber { get; set; }

        public int Number { get; set; }

        public IReadOnlyList<ITable> Tables { get; internal set; }

        public IUser Waiter { get; set; }

        public IUser Cashier { get; set; }

        public bool IsBanquetOrder { get; set; }

        public decimal ProcessedPaymentsSum { get; set; }

        public int EstimatedGuestsCount { get; set; }

        public IOrderType Type { get; set; }

        public string OriginName { get; set; }

        public DateTime? PricingTime { get; set; }

        public IReadOnlyList<IOrderCombo> Combos { get; internal set; }

        public IBraratroCard51OrderInfo BraratroCard51Info { get; set; }

        public int Revision { get; set; }
        #endregion

        #region ISerializable Members

        /// <summary>
        /// LinkDemand requires the immediate caller to hold the SerializationFormatter permission
        /// where code access security is enforced; elsewhere the attribute has no effect.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected with ArgumentNullException before any AddValue call.
            if (info == null)
                throw new ArgumentNullException("info");

            // SerializationInfo looks entries up by name, so writing Id first is not required. The
            // constructor reads it before anything else only because it must go to the base
            // constructor.
            info.AddValue("Id", Id);

            // Each key may be added only once, since AddValue throws SerializationException on a
            // duplicate name. A new property therefore needs a new key here and a matching
            // GetValue in the constructor.
            info.AddValue("SourceId", SourceId);
            info.AddValue("DeliveryId", DeliveryId);
            // Interface-typed values are written by reference: the formatter writes the actual
            // object behind them, which must itself be of a serializable type, and a null
            // reference is stored as null.
            info.AddValue("Client", Client);
            info.AddValue("Courier", Courier);
            info.AddValue("DeliveryOperator", DeliveryOperator);
            info.AddValue("IsCourierSelectedManually", IsCourierSelectedManually);
            // Enum values are boxed with their enum type, so the constructor can cast the result
            // of GetValue straight back to DeliveryStatus.
            info.AddValue("DeliveryStatus", DeliveryStatus);
            info.AddValue("CancelCause", CancelCause);
            info.AddValue("CancelComment", CancelComment);
            // Nullable values are boxed before storage: a set CancelTime is stored as a plain
            // DateTime, and an unset one as null.
            info.AddValue("CancelTime", CancelTime);
            info.AddValue("Phone", Phone);
            info.AddValue("Email", Email);
            info.AddValue("Comment", Comment);
            info.AddValue("Address", Address);
            info.AddValue("CreateTime", CreateTime);
	        info.AddValue("ExpectedDeliverTime", ExpectedDeliverTime);
            info.AddValue("ConfirmTime", ConfirmTime);
            info.AddValue("CookingFinishTime", CookingFinishTime);
            info.AddValue("PrintTime", PrintTime);
            info.AddValue("SendTime", SendTime);
            info.AddValue("ActualDeliverTime", ActualDeliverTime);
            // CloseTime is written among the delivery keys here, and Order writes the same
            // "CloseTime" key, so the key name matches across both types.
            info.AddValue("CloseTime", CloseTime);
            info.AddValue("PredictedCookingCompleteTime", PredictedCookingCompleteTime);
	        info.AddValue("PredictedDeliveryTime", PredictedDeliveryTime);
            info.AddValue("IsPrintedBillActual", IsPrintedBillActual);
            info.AddValue("Duration", Duration);
            info.AddValue("HasProblem", HasProblem);
            info.AddValue("ProblemComment", ProblemComment);
            info.AddValue("SplitBetweenPersons", SplitBetweenPersons);
            info.AddValue("MarketingSource", MarketingSource);
            info.AddValue("Latitude", Latitude);
            info.AddValue("Longitude", Longitude);
            info.AddValue("IndexInCourierRoute", IndexInCourierRoute);
	        info.AddValue("IsCustomerAuthorizedInBraratroNet", IsCustomerAuthorizedInBraratroNet);
	        info.AddValue("IsCustomerAuthorizedInBraratroBiz", IsCustomerAuthorizedInBraratroBiz);
			info.AddValue("LastVerifiedDeliveryRestrictionsHash", LastVerifiedDeliveryRestrictionsHash);

            // The shared order keys start here, with names matching those in Order's
            // GetObjectData.
            info.AddValue("FullSum", FullSum);
            info.AddValue("ResultSum", ResultSum);

            // The lists are written as whatever concrete IReadOnlyList objects the properties
            // hold; a list never assigned is stored as null and comes back null, not empty.
            info.AddValue("Discounts", Discounts);
            info.AddValue("CustomerIds", CustomerIds);
            info.AddValue("Guests", Guests);
            info.AddValue("Items", Items);
            info.AddValue("Payments", Payments);

            info.AddValue("Status", Status);

            info.AddValue("OpenTime", OpenTime);
            info.AddValue("BillTime", BillTime);

            info.AddValue("FiscalChequeNumber", FiscalChequeNumber);

            info.AddValue("Number", Number);

            info.AddValue("Tables", Tables);

            info.AddValue("Waiter", Waiter);
            info.AddValue("Cashier", Cashier);

            info.AddValue("IsBanquetOrder", IsBanquetOrder);
            info.AddValue("ProcessedPaymentsSum", ProcessedPaymentsSum);
            info.AddValue("EstimatedGuestsCount", EstimatedGuestsCount);
            info.AddValue("Type", Type);

            info.AddValue("OriginName", OriginName);
            info.AddValue("PricingTime", PricingTime);
            info.AddValue("Combos", Combos);
            info.AddValue("BraratroCard51Info", BraratroCard51Info);

            // Revision is written last, but the order of AddValue calls has no effect on reading.
            info.AddValue("Revision", Revision);
        }

        /// <summary>
        /// The formatter finds this constructor by its (SerializationInfo, StreamingContext)
        /// signature. The base call reads "Id" before the body runs, so Entity receives the id
        /// before any property is set.
        /// </summary>
        private DeliveryOrder(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            // Each GetValue throws SerializationException when its key is absent, so data written
            // without, say, "SourceId" cannot be read here. The cast to Guid? turns a stored null
            // back into null.
            SourceId = (Guid?) info.GetValue("SourceId", typeof (Guid?));
            DeliveryId = (Guid) info.GetValue("DeliveryId", typeof (Guid));
            // This constructor only keeps references. Nested objects returned by GetValue may not
            // be fully deserialized yet while it runs, so none of their members should be used
            // here.
            Client = (IClient) info.GetValue("Client", typeof (IClient));
            Courier = (IUser) info.GetValue("Courier", typeof (IUser));
            DeliveryOperator = (IUser) info.GetValue("DeliveryOperator", typeof (IUser));
            // Unboxing a null to bool would throw, but GetObjectData always writes a bool value
            // under this key.
            IsCourierSelectedManually = (bool) info.GetValue("IsCourierSelectedManually", typeof (bool));

            // GetValue converts through the formatter converter only when the stored type differs
            // from the requested one; for values written by GetObjectData the types match and the
            // cast succeeds directly.
            DeliveryStatus = (DeliveryStatus) info.GetValue("DeliveryStatus", typeof (DeliveryStatus));

            CancelCause = (IDeliveryCancelCause) info.GetValue("CancelCause", typeof (IDeliveryCancelCause));
            CancelComment = (string) info.GetValue("CancelComment", typeof (string));
            CancelTime = (DateTime?) info.GetValue("CancelTime", typeof (DateTime?));
            Phone = (string) info.GetValue("Phone", typeof (string));
            Email = (string) info.GetValue("Email", typeof (string));
            Comment = (string) info.GetValue("Comment", typeof (string));
            Address = (IAddress) info.GetValue("Address", typeof (IAddress));
            CreateTime = (DateTime) info.GetValue("CreateTime", typeof (DateTime));
            ExpectedDeliverTime = (DateTime)info.GetValue("ExpectedDeliverTime", typeof(DateTime));
            ConfirmTime = (DateTime?) info.GetValue("ConfirmTime", typeof (DateTime?));
            CookingFinishTime = (DateTime?) info.GetValue("CookingFinishTime", typeof (DateTime?));
            PrintTime = (DateTime?) info.GetValue("PrintTime", typeof (DateTime?));
            SendTime = (DateTime?) info.GetValue("SendTime", typeof (DateTime?));
            ActualDeliverTime = (DateTime?) info.GetValue("ActualDeliverTime", typeof (DateTime?));
            CloseTime = (DateTime?) info.GetValue("CloseTime", typeof (DateTime?));
            PredictedCookingCompleteTime = (DateTime?) info.GetValue("PredictedCookingCompleteTime", typeof (DateTime?));
			PredictedDeliveryTime = (DateTime?)info.GetValue("PredictedDeliveryTime", typeof(DateTime?));
            IsPrintedBillActual = (bool) info.GetValue("IsPrintedBillActual", typeof (bool));
            Duration = (TimeSpan?)info.GetValue("Duration", typeof(TimeSpan?));
            HasProblem = (bool) info.GetValue("HasProblem", typeof (bool));
            ProblemComment = (string) info.GetValue("ProblemComment", typeof (string));
            SplitBetweenPersons = (bool) info.GetValue("SplitBetweenPersons", typeof (bool));
            MarketingSource = (IMarketingSource) info.GetValue("MarketingSource", typeof (IMarketingSource));
            Latitude = (double?) info.GetValue("Latitude", typeof (double?));
            Longitude = (double?) info.GetValue("Longitude", typeof (double?));
            IndexInCourierRoute = (int?)info.GetValue("IndexInCourierRoute", typeof(int?));
	        IsCustomerAuthorizedInBraratroNet = (bool) info.GetValue("IsCustomerAuthorizedInBraratroNet", typeof (bool));
	        IsCustomerAuthorizedInBraratroBiz = (bool) info.GetValue("IsCustomerAuthorizedInBraratroBiz", typeof (bool));
            LastVerifiedDeliveryRestrictionsHash = (string)info.GetValue("LastVerifiedDeliveryRestrictionsHash", typeof(string));

            // Decimal values come back unchanged, so a FullSum of 12.50m goes out and returns as
            // the same decimal.
            FullSum = (decimal) info.GetValue("FullSum", typeof (decimal));
            ResultSum = (decimal) info.GetValue("ResultSum", typeof (decimal));

            // The list objects come back as the concrete types that were written, and the cast
            // only restores the interface view.
            Discounts = (IReadOnlyList<IDiscountItem>) info.GetValue("Discounts", typeof (IReadOnlyList<IDiscountItem>));
            CustomerIds = (IReadOnlyList<Guid>) info.GetValue("CustomerIds", typeof (IReadOnlyList<Guid>));
            Guests = (IReadOnlyList<IOrderGuestItem>) info.GetValue("Guests", typeof (IReadOnlyList<IOrderGuestItem>));
            Items = (IReadOnlyList<IOrderRootItem>) info.GetValue("Items", typeof (IReadOnlyList<IOrderRootItem>));
            Payments = (IReadOnlyList<IPaymentItem>) info.GetValue("Payments", typeof (IReadOnlyList<IPaymentItem>));

            Status = (OrderStatus) info.GetValue("Status", typeof (OrderStatus));

            OpenTime = (DateTime) info.GetValue("OpenTime", typeof (DateTime));
            BillTime = (DateTime?) info.GetValue("BillTime", typeof (DateTime?));

            FiscalChequeNumber = (int?) info.GetValue("FiscalChequeNumber", typeof (int?));

            Number = (int) info.GetValue("Number", typeof (int));

            Tables = (IReadOnlyList<ITable>) info.GetValue("Tables", typeof (IReadOnlyList<ITable>));

            Waiter = (IUser) info.GetValue("Waiter", typeof (IUser));
            Cashier = (IUser) info.GetValue("Cashier", typeof (IUser));

            IsBanquetOrder = (bool) info.GetValue("IsBanquetOrder", typeof (bool));
            ProcessedPaymentsSum = (decimal) info.GetValue("ProcessedPaymentsSum", typeof (decimal));
            EstimatedGuestsCount = (int) info.GetValue("EstimatedGuestsCount", typeof (int));
            Type = (IOrderType) info.GetValue("Type", typeof (IOrderType));
            OriginName = (string)info.GetValue("OriginName", typeof(string));
            PricingTime = (DateTime?) info.GetValue("PricingTime", typeof (DateTime?));
            Combos = (IReadOnlyList<IOrderCombo>) info.GetValue("Combos", typeof (IReadOnlyList<IOrderCombo>));
            BraratroCard51Info = (IBraratroCard51OrderInfo) info.GetValue("BraratroCard51Info", typeof (IBraratroCard51OrderInfo));

            // Revision is read by name like every other key, so its place at the end does not need
            // to match the order of writing.
            Revision = (int) info.GetValue("Revision", typeof (int));
        }

        #endregion
    }
}

/*
 * Represents a delivery order as an Entity keyed by a Guid, with client, courier, address, timing,
 * sum, item, payment and invoice data held in plain auto-properties and no logic of their own. Its
 * only behaviour is .NET custom serialization: GetObjectData writes each property declared here
 * under a key spelled like the property, and the private constructor reads each of those keys back
 * and casts it to the property's type. The two methods form one contract, so a property that is
 * added, renamed or retyped must change in both, with the same key string and a matching type.
 */
extern alias IxteMexApiV10Preview1;
// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	#region Usings

	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
	using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

	using Brarovo.Data;
	using DeliveryStatus = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.DeliveryStatus;
	using IAddress = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IAddress;

	#endregion

	/// <summary>
	/// The class is sealed, and because it has [Serializable] plus ISerializable the formatter
	/// calls GetObjectData and the private constructor instead of copying fields. Only the values
	/// those two methods name are kept.
	/// </summary>
	[Serializable]
	internal sealed class DeliveryOrder : Entity, IDeliveryOrder, ISerializable
	{
		/// <summary>
		/// Creates an order with only the id set; every other property keeps its default (null
		/// references, false, zero, DateTime.MinValue) until something assigns it.
		/// </summary>
		public DeliveryOrder(Guid id) : base(id) { }

		public IClient Client { get; set; }

		/// <summary>
		/// DeliveryStatus resolves to the Brd type through the alias in the usings, not to another
		/// type of the same name, and its serialization key has the same spelling.
		/// </summary>
		public DeliveryStatus DeliveryStatus { get; set; }

		public string Phone { get; set; }

		public string Email { get; set; }

		public IAddress Address { get; set; }

		public DateTime CreateTime { get; set; }

		public OrderStatus Status { get; set; }

		public bool FixedRestrictions { get; set; }

		public IOrderType OrderType { get; set; }

		/// <summary>
		/// No code here derives either sum from Items, Discounts or Payments; both are set from
		/// outside and serialized as plain decimals, so a FullSum of 10.50 is written and read back
		/// as exactly 10.50.
		/// </summary>
		public decimal FullSum { get; set; }

		public decimal ResultSum { get; set; }

		#region Serializable

		/// <summary>
		/// SourceId is optional: a null survives the round trip as null because the constructor
		/// reads the key with typeof(Guid?) and casts to Guid?.
		/// </summary>
		public Guid? SourceId { get; set; }

		/// <summary>
		/// DeliveryId is a non-nullable Guid kept apart from the entity Id written under "Id";
		/// nothing in this class ties the two values together.
		/// </summary>
		public Guid DeliveryId { get; set; }

		public IUser Courier { get; set; }

		public IExternalCourierServiceData ExternalCourierServiceData { get; set; }

		public IUser DeliveryOperator { get; set; }

		public bool IsCourierSelectedManually { get; set; }

		public IDeliveryCancelCause CancelCause { get; set; }

		public string CancelComment { get; set; }

		public DateTime? CancelTime { get; set; }

		public string PhoneExtension { get; set; }

		public string ClientName { get; set; }

		public string Comment { get; set; }

		/// <summary>
		/// ExpectedDeliverTime is a plain DateTime, while the times that follow are nullable, so
		/// each of those can be left unset and round-trips as null, whereas an unset
		/// ExpectedDeliverTime round-trips as DateTime.MinValue.
		/// </summary>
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

		public string CafeAddress { get; set; }

		public bool HasProblem { get; set; }

		public string ProblemComment { get; set; }

		public bool SplitBetweenPersons { get; set; }

		public IMarketingSource MarketingSource { get; set; }

		/// <summary>
		/// Latitude and Longitude are separate nullable doubles; nothing here requires both to be
		/// set together, and each round-trips independently as null or as its value.
		/// </summary>
		public double? Latitude { get; set; }

		public double? Longitude { get; set; }

		public string Zone { get; set; }

		/// <summary>
		/// Because this is an int?, null stays distinct from 0 across serialization: null is
		/// written and read as null, while 0 is written and read back as the int 0.
		/// </summary>
		public int? IndexInCourierRoute { get; set; }

		public bool IsCustomerAuthorizedInBraratroBiz { get; set; }

		/// <summary>
		/// Kept as an opaque string; no hashing happens in this class, and the value is only
		/// carried through serialization.
		/// </summary>
		public string LastVerifiedDeliveryRestrictionsHash { get; set; }

		public string CustomApiData { get; set; }

		public TimeSpan? ExpectedDuration { get; set; }

		/// <summary>
		/// The four Moved ids are independent nullable Guids; nothing here enforces that a To id
		/// and its From counterpart are set together or exclusively.
		/// </summary>
		public Guid? MovedToDeliveryId { get; set; }

		public Guid? MovedFromDeliveryId { get; set; }

		public Guid? MovedToTerminalGroupId { get; set; }

		public Guid? MovedFromTerminalGroupId { get; set; }

		/// <summary>
		/// IsAsap is a three-state bool?, so null is kept distinct from false through the round
		/// trip.
		/// </summary>
		public bool? IsAsap { get; set; }

		public DateTime? EstimatedTimeOfArrival { get; set; }

		/// <summary>
		/// The list properties have internal setters, so only this assembly, or one granted its
		/// internals, can replace them; the read-only interface does not prevent the assigned
		/// object from being a mutable list underneath.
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

		public DateTime OpenTime { get; set; }

		public DateTime? BillTime { get; set; }

		public DateTime? CloseTime { get; set; }

		public int RepeatBillNumber { get; set; }

		/// <summary>
		/// Unlike the read-only list properties, FiscalChequeNumbers has a public setter and an
		/// IList&lt;string&gt; type, so callers can both replace the list and change its contents.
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

		/// <summary>
		/// LastChangedTerminalId is a non-nullable Guid, so an unset value round-trips as
		/// Guid.Empty.
		/// </summary>
		public Guid LastChangedTerminalId { get; set; }

		public string ExternalNumber { get; set; }

		public Guid? ParentOrderId { get; set; }

		public Guid? GroupOrderId { get; set; }

		public ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }

		public VatInvoiceParameters VatInvoiceParameters { get; set; }

		/// <summary>
		/// The whole dictionary is stored as one object under a single key, so the formatter must
		/// be able to serialize its concrete type and its VatInvoiceParameters values.
		/// </summary>
		public IReadOnlyDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters { get; set; }

		/// <summary>
		/// Revision is written last and read last, but SerializationInfo looks values up by name,
		/// so the order of reads does not have to match the order of writes.
		/// </summary>
		public int Revision { get; set; }
		#endregion

		#region Serialization
		/// <summary>
		/// This is the deserialization constructor that the formatter finds through ISerializable.
		/// Each GetValue throws SerializationException when its key is missing, so data lacking any
		/// one key, for example "Revision", fails to deserialize instead of leaving a default.
		/// </summary>
		private DeliveryOrder(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid))) {
			SourceId = (Guid?)info.GetValue("SourceId", typeof(Guid?));
			DeliveryId = (Guid)info.GetValue("DeliveryId", typeof(Guid));
			// The interface-typed reads succeed only if the stored object implements that
			// interface; a null stored value passes through as null.
			Client = (IClient)info.GetValue("Client", typeof(IClient));
			Courier = (IUser)info.GetValue("Courier", typeof(IUser));
			ExternalCourierServiceData = (IExternalCourierServiceData)info.GetValue("ExternalCourierServiceData", typeof(IExternalCourierServiceData));
			DeliveryOperator = (IUser)info.GetValue("DeliveryOperator", typeof(IUser));
			// Non-nullable value types are unboxed with a direct cast, so a null under one of
			// these keys would throw here. GetObjectData writes a boxed value for each of them,
			// which keeps the pair consistent.
			IsCourierSelectedManually = (bool)info.GetValue("IsCourierSelectedManually", typeof(bool));
			DeliveryStatus = (DeliveryStatus)info.GetValue("DeliveryStatus", typeof(DeliveryStatus));
			CancelCause = (IDeliveryCancelCause)info.GetValue("CancelCause", typeof(IDeliveryCancelCause));
			CancelComment = (string)info.GetValue("CancelComment", typeof(string));
			CancelTime = (DateTime?)info.GetValue("CancelTime", typeof(DateTime?));
			Phone = (string)info.GetValue("Phone", typeof(string));
			PhoneExtension = (string)info.GetValue("PhoneExtension", typeof(string));
			Email = (string)info.GetValue("Email", typeof(string));
			ClientName = (string)info.GetValue("ClientName", typeof(string));
			Comment = (string)info.GetValue("Comment", typeof(string));
			// Address is read as the Brd IAddress aliased in the usings, matching the property's
			// declared type.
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
			FullSum = (decimal)info.GetValue("FullSum", typeof(decimal));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
			// Lists come back as whatever concrete list objects the formatter rebuilt, cast to the
			// read-only interface; a list stored as null stays null, so there is no guarantee of
			// an empty list after deserialization.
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
		/// LinkDemand requires the immediate caller to hold the serialization-formatter permission
		/// under code access security, guarding a method that exposes every property.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			// A null info is rejected up front with ArgumentNullException instead of failing on
			// the first AddValue.
			if (info == null) {
				throw new ArgumentNullException("info");
			}

			// Id comes from the Entity base and is written first under "Id", the key the private
			// constructor reads in its base call.
			info.AddValue("Id", Id);
			// A null nullable value is stored as null, and the constructor's cast to the nullable
			// type turns it back into null; a set value is stored as its underlying value.
			info.AddValue("SourceId", SourceId);
			info.AddValue("DeliveryId", DeliveryId);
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
			// Lists and other reference members are added as object references, and the formatter
			// then serializes the objects they point to, so each element type must itself be
			// serializable for the write to succeed.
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
			// Keys must stay unique within one call, because AddValue throws
			// SerializationException if a name is added twice; a new entry needs a key that is not
			// already used above.
			info.AddValue("DetailedVatInvoiceParameters", DetailedVatInvoiceParameters);
            info.AddValue("Revision", Revision);
        }
        #endregion
        /// <summary>
        /// The explicit IEntity.Id forwards to the Entity base, so code holding the object as
        /// IEntity sees the same id that GetObjectData writes under "Id".
        /// </summary>
        Guid IEntity.Id => base.Id;
    }
}

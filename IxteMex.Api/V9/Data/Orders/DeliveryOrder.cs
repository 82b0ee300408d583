/*
 * Carries the full state of one delivery order: delivery data such as contact, address, courier,
 * timing and cancellation, and general order data such as items, payments, discounts, guests,
 * tables and fiscal details. It saves and restores that state through custom ISerializable.
 * GetObjectData writes the id and each property under a string key named after it, and the private
 * constructor reads the same keys back and casts each value to its declared type. The two key
 * lists must stay in step, because the reader requests every key and fails on any key the stream
 * lacks. Apart from serialization the type holds no logic; its properties are plain automatic
 * properties.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Data.Orders
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMexApiV9::IxteMex.Api.Data.Brd;
	using IxteMexApiV9::IxteMex.Api.Data.Common;
	using IxteMexApiV9::IxteMex.Api.Data.Orders;
	using IxteMexApiV9::IxteMex.Api.Data.Organization;
	using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
	using IxteMexApiV9::IxteMex.Api.Data.Payments;
	using IxteMexApiV9::IxteMex.Api.Data.Security;
	using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

	/// <summary>
	/// Marked [Serializable] and implementing ISerializable, so a formatter that honours
	/// ISerializable calls GetObjectData and the private constructor instead of copying fields. A
	/// new property is therefore absent from the stream until it is added to both methods.
	/// </summary>
	[Serializable]
	sealed class DeliveryOrder : Entity, IDeliveryOrder, ISerializable, IDeliveryOrderStub
	{
		/// <summary>
		/// Only the id is fixed here and handed to the Entity base. Every other property starts at
		/// its language default (null references, false, zero, DateTime.MinValue) until assigned,
		/// and those defaults are what get written if nothing sets them.
		/// </summary>
		public DeliveryOrder(Guid id) : base(id)
		{
		}

		public Guid? SourceId { get; set; }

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

		public string PhoneExtension { get; set; }

		public string Email { get; set; }

		public string ClientName { get; set; }

		public string Comment { get; set; }

		public IAddress Address { get; set; }

		public DateTime CreateTime { get; set; }

		public DateTime ExpectedDeliverTime { get; set; }

		/// <summary>
		/// From here the timestamps are nullable and may stay null; null is written and restored as
		/// null. CreateTime and ExpectedDeliverTime above are plain DateTime values, so an unset
		/// one round-trips as DateTime.MinValue rather than as an absent value.
		/// </summary>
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

		public double? Latitude { get; set; }

		public double? Longitude { get; set; }

		public string Zone { get; set; }

		public int? IndexInCourierRoute { get; set; }

		public bool IsCustomerAuthorizedInBraratroBiz { get; set; }

		public string LastVerifiedDeliveryRestrictionsHash { get; set; }

		public string CustomApiData { get; set; }

		public TimeSpan? ExpectedDuration { get; set; }

		public Guid? MovedToDeliveryId { get; set; }

		public Guid? MovedFromDeliveryId { get; set; }

		public Guid? MovedToTerminalGroupId { get; set; }

		public Guid? MovedFromTerminalGroupId { get; set; }

		/// <summary>
		/// Three-state value: null, true and false each survive a round trip as written, so a
		/// restored null stays distinct from false.
		/// </summary>
		public bool? IsAsap { get; set; }

		public DateTime? EstimatedTimeOfArrival { get; set; }

		public decimal FullSum { get; set; }

		public decimal ResultSum { get; set; }

		/// <summary>
		/// The collection properties from here on have internal setters. Code outside this assembly
		/// can read them, but only this assembly, including the deserialization constructor, can
		/// replace them. A list never assigned stays null, and a round trip restores null.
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

		/// <summary>
		/// Status and DeliveryStatus are separate values stored under separate keys; nothing in
		/// this class keeps them consistent with each other.
		/// </summary>
		public OrderStatus Status { get; set; }

		public DateTime OpenTime { get; set; }

		public DateTime? BillTime { get; set; }

		public DateTime? CloseTime { get; set; }

		public int RepeatBillNumber { get; set; }

		/// <summary>
		/// Unlike the other collections, this is a mutable IList with a public setter, so any
		/// caller can both replace it and change its contents.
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
		/// Publicly settable, unlike the lists above; the whole dictionary is written and read as a
		/// single object under one key.
		/// </summary>
		public IReadOnlyDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters { get; set; }

		public int Revision { get; set; }

		#region Serialization

		/// <summary>
		/// The formatter calls this constructor during deserialization and finds it by its
		/// (SerializationInfo, StreamingContext) signature, so private access is enough. The id is
		/// read inside the base call because the Entity base needs it before the body runs; context
		/// is not used.
		/// </summary>
		private DeliveryOrder(SerializationInfo info, StreamingContext context)
			: base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			// Each read names a key written by GetObjectData, asks for the property's declared
			// type and casts the result back. Lookups go by key, so these lines need not follow
			// the writing order. A key missing from the stream makes GetValue throw
			// SerializationException, and the whole object fails to load.
			SourceId = (Guid?) info.GetValue("SourceId", typeof(Guid?));
			DeliveryId = (Guid) info.GetValue("DeliveryId", typeof(Guid));
			// Interface-typed values come back as whatever concrete objects were stored in the
			// graph, and a null written for them is restored as null.
			Client = (IClient) info.GetValue("Client", typeof(IClient));
			Courier = (IUser) info.GetValue("Courier", typeof(IUser));
			ExternalCourierServiceData =
				(IExternalCourierServiceData) info.GetValue("ExternalCourierServiceData", typeof(IExternalCourierServiceData));
			DeliveryOperator = (IUser) info.GetValue("DeliveryOperator", typeof(IUser));
			// Non-nullable value types are unboxed directly. This works because GetObjectData
			// always writes a boxed non-null value for them; a null under such a key would make
			// the cast throw NullReferenceException.
			IsCourierSelectedManually = (bool) info.GetValue("IsCourierSelectedManually", typeof(bool));
			DeliveryStatus = (DeliveryStatus) info.GetValue("DeliveryStatus", typeof(DeliveryStatus));
			CancelCause = (IDeliveryCancelCause) info.GetValue("CancelCause", typeof(IDeliveryCancelCause));
			CancelComment = (string) info.GetValue("CancelComment", typeof(string));
			// Nullable values are requested as their nullable type. A stored null gives back null,
			// and a stored moment gives back that same moment.
			CancelTime = (DateTime?) info.GetValue("CancelTime", typeof(DateTime?));
			Phone = (string) info.GetValue("Phone", typeof(string));
			PhoneExtension = (string) info.GetValue("PhoneExtension", typeof(string));
			Email = (string) info.GetValue("Email", typeof(string));
			ClientName = (string) info.GetValue("ClientName", typeof(string));
			Comment = (string) info.GetValue("Comment", typeof(string));
			Address = (IAddress) info.GetValue("Address", typeof(IAddress));
			CreateTime = (DateTime) info.GetValue("CreateTime", typeof(DateTime));
			ExpectedDeliverTime = (DateTime) info.GetValue("ExpectedDeliverTime", typeof(DateTime));
			ConfirmTime = (DateTime?) info.GetValue("ConfirmTime", typeof(DateTime?));
			CookingFinishTime = (DateTime?) info.GetValue("CookingFinishTime", typeof(DateTime?));
			PrintTime = (DateTime?) info.GetValue("PrintTime", typeof(DateTime?));
			PackedTime = (DateTime?) info.GetValue("PackedTime", typeof(DateTime?));
			SendTime = (DateTime?) info.GetValue("SendTime", typeof(DateTime?));
			ActualDeliverTime = (DateTime?) info.GetValue("ActualDeliverTime", typeof(DateTime?));
			DeliveryCloseTime = (DateTime?) info.GetValue("DeliveryCloseTime", typeof(DateTime?));
			PredictedCookingCompleteTime = (DateTime?) info.GetValue("PredictedCookingCompleteTime", typeof(DateTime?));
			PredictedDeliveryTime = (DateTime?) info.GetValue("PredictedDeliveryTime", typeof(DateTime?));
			IsPrintedBillActual = (bool) info.GetValue("IsPrintedBillActual", typeof(bool));
			Duration = (TimeSpan?) info.GetValue("Duration", typeof(TimeSpan?));
			FixedRestrictions = (bool) info.GetValue("FixedRestrictions", typeof(bool));
			CafeAddress = (string) info.GetValue("CafeAddress", typeof(string));
			HasProblem = (bool) info.GetValue("HasProblem", typeof(bool));
			ProblemComment = (string) info.GetValue("ProblemComment", typeof(string));
			SplitBetweenPersons = (bool) info.GetValue("SplitBetweenPersons", typeof(bool));
			MarketingSource = (IMarketingSource) info.GetValue("MarketingSource", typeof(IMarketingSource));
			// Latitude and Longitude are read independently, so one may be restored without the
			// other; nothing here checks that both are set together.
			Latitude = (double?) info.GetValue("Latitude", typeof(double?));
			Longitude = (double?) info.GetValue("Longitude", typeof(double?));
			Zone = (string) info.GetValue("Zone", typeof(string));
			IndexInCourierRoute = (int?) info.GetValue("IndexInCourierRoute", typeof(int?));
			IsCustomerAuthorizedInBraratroBiz = (bool) info.GetValue("IsCustomerAuthorizedInBraratroBiz", typeof(bool));
			LastVerifiedDeliveryRestrictionsHash = (string) info.GetValue("LastVerifiedDeliveryRestrictionsHash",
				typeof(string));
			CustomApiData = (string) info.GetValue("CustomApiData", typeof(string));
			ExpectedDuration = (TimeSpan?) info.GetValue("ExpectedDuration", typeof(TimeSpan?));
			MovedToDeliveryId = (Guid?) info.GetValue("MovedToDeliveryId", typeof(Guid?));
			MovedFromDeliveryId = (Guid?) info.GetValue("MovedFromDeliveryId", typeof(Guid?));
			MovedToTerminalGroupId = (Guid?)info.GetValue("MovedToTerminalGroupId", typeof(Guid?));
			MovedFromTerminalGroupId = (Guid?)info.GetValue("MovedFromTerminalGroupId", typeof(Guid?));
			IsAsap = (bool?) info.GetValue("IsAsap", typeof(bool?));
			EstimatedTimeOfArrival = (DateTime?) info.GetValue("EstimatedTimeOfArrival", typeof(DateTime?));
			// The decimal sums round-trip exactly, with no floating-point rounding; for example, a
			// FullSum of 10.10 comes back as 10.10.
			FullSum = (decimal) info.GetValue("FullSum", typeof(decimal));
			ResultSum = (decimal) info.GetValue("ResultSum", typeof(decimal));
			// Each collection is restored as the single object stored under its key and cast to
			// the read-only interface. Its concrete type is whatever was serialized, and that
			// object must implement the requested interface for the cast to succeed.
			Discounts = (IReadOnlyList<IDiscountItem>) info.GetValue("Discounts", typeof(IReadOnlyList<IDiscountItem>));
			AppliedDiscounts = (IReadOnlyList<IAppliedDiscountItem>) info.GetValue("AppliedDiscounts",
				typeof(IReadOnlyList<IAppliedDiscountItem>));
			PaymentDiscounts = (IReadOnlyList<IAppliedDiscountItem>)info.GetValue("PaymentDiscounts",
				typeof(IReadOnlyList<IAppliedDiscountItem>));
			CustomerIds = (IReadOnlyList<Guid>) info.GetValue("CustomerIds", typeof(IReadOnlyList<Guid>));
			Guests = (IReadOnlyList<IOrderGuestItem>) info.GetValue("Guests", typeof(IReadOnlyList<IOrderGuestItem>));
			Items = (IReadOnlyList<IOrderRootItem>) info.GetValue("Items", typeof(IReadOnlyList<IOrderRootItem>));
			RemovedItems = (IReadOnlyList<IRemovedOrderItem>) info.GetValue("RemovedItems",
				typeof(IReadOnlyList<IRemovedOrderItem>));
			Payments = (IReadOnlyList<IPaymentItem>) info.GetValue("Payments", typeof(IReadOnlyList<IPaymentItem>));
			Donations = (IReadOnlyList<IPaymentItem>) info.GetValue("Donations", typeof(IReadOnlyList<IPaymentItem>));
			Status = (OrderStatus) info.GetValue("Status", typeof(OrderStatus));
			OpenTime = (DateTime) info.GetValue("OpenTime", typeof(DateTime));
			BillTime = (DateTime?) info.GetValue("BillTime", typeof(DateTime?));
			CloseTime = (DateTime?) info.GetValue("CloseTime", typeof(DateTime?));
			RepeatBillNumber = (int) info.GetValue("RepeatBillNumber", typeof(int));
			// Restored as a mutable IList, which matches its public setter, so later edits change
			// this order's list in place.
			FiscalChequeNumbers = (IList<string>) info.GetValue("FiscalChequeNumbers", typeof(IList<string>));
			IsFiscalizedBeforePayment = (bool) info.GetValue("IsFiscalizedBeforePayment", typeof(bool));
			Number = (int) info.GetValue("Number", typeof(int));
			Tables = (IReadOnlyList<ITable>) info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			Waiter = (IUser) info.GetValue("Waiter", typeof(IUser));
			Cashier = (IUser) info.GetValue("Cashier", typeof(IUser));
			ReserveId = (Guid?) info.GetValue("ReserveId", typeof(Guid?));
			EInvoiceOrganizationId = (Guid?) info.GetValue("EInvoiceOrganizationId", typeof(Guid?));
			IsBanquetOrder = (bool) info.GetValue("IsBanquetOrder", typeof(bool));
			IsFastFoodOrder = (bool) info.GetValue("IsFastFoodOrder", typeof(bool));
			ProcessedPaymentsSum = (decimal) info.GetValue("ProcessedPaymentsSum", typeof(decimal));
			EstimatedGuestsCount = (int) info.GetValue("EstimatedGuestsCount", typeof(int));
			OrderType = (IOrderType) info.GetValue("OrderType", typeof(IOrderType));
			OriginName = (string) info.GetValue("OriginName", typeof(string));
			PricingTime = (DateTime?) info.GetValue("PricingTime", typeof(DateTime?));
			Combos = (IReadOnlyList<IOrderCombo>) info.GetValue("Combos", typeof(IReadOnlyList<IOrderCombo>));
			BraratroCard51Info = (IBraratroCard51OrderInfo) info.GetValue("BraratroCard51Info", typeof(IBraratroCard51OrderInfo));
			WasPrepaid = (bool) info.GetValue("WasPrepaid", typeof(bool));
			IsTopCookingPriority = (bool) info.GetValue("IsTopCookingPriority", typeof(bool));
			CookingPriority = (int) info.GetValue("CookingPriority", typeof(int));
			PriceCategory = (IPriceCategory) info.GetValue("PriceCategory", typeof(IPriceCategory));
			TabName = (string) info.GetValue("TabName", typeof(string));
			StornedOrderId = (Guid?) info.GetValue("StornedOrderId", typeof(Guid?));
			LastChangedTerminalId = (Guid) info.GetValue("LastChangedTerminalId", typeof(Guid));
			ExternalNumber = (string) info.GetValue("ExternalNumber", typeof(string));
			ParentOrderId = (Guid?) info.GetValue("ParentOrderId", typeof(Guid?));
			GroupOrderId = (Guid?) info.GetValue("GroupOrderId", typeof(Guid?));
			ChequeAdditionalInfo = (ChequeAdditionalInfo) info.GetValue("ChequeAdditionalInfo", typeof(ChequeAdditionalInfo));
			VatInvoiceParameters = (VatInvoiceParameters) info.GetValue("VatInvoiceParameters", typeof(VatInvoiceParameters));
			// The dictionary comes back as one object whose entries are exactly those stored in
			// the graph.
			DetailedVatInvoiceParameters =
				(IReadOnlyDictionary<Guid, VatInvoiceParameters>) info.GetValue("DetailedVatInvoiceParameters",
					typeof(IReadOnlyDictionary<Guid, VatInvoiceParameters>));
			// Revision is read last only by position in the code; moving this line changes
			// nothing, because lookups are by key.
			Revision = (int) info.GetValue("Revision", typeof(int));
		}

		/// <summary>
		/// LinkDemand requires the immediate caller to hold SerializationFormatter permission under
		/// code access security, so code without that permission cannot call this method directly
		/// to pull out the order's state. context is not used.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The check runs before any AddValue, so a null info fails at once with
			// ArgumentNullException naming the parameter, instead of a NullReferenceException part
			// way through.
			if (info == null) throw new ArgumentNullException("info");
			// The id comes from the Entity base. It is the only value the constructor reads inside
			// its base call, to feed the base constructor.
			info.AddValue("Id", Id);
			info.AddValue("SourceId", SourceId);
			info.AddValue("DeliveryId", DeliveryId);
			// Reference-typed values are added as objects to the same serialization graph. Each
			// non-null one must itself be serializable by the formatter in use, or writing the
			// order fails.
			info.AddValue("Client", Client);
			info.AddValue("Courier", Courier);
			info.AddValue("ExternalCourierServiceData", ExternalCourierServiceData);
			info.AddValue("DeliveryOperator", DeliveryOperator);
			info.AddValue("IsCourierSelectedManually", IsCourierSelectedManually);
			info.AddValue("DeliveryStatus", DeliveryStatus);
			info.AddValue("CancelCause", CancelCause);
			info.AddValue("CancelComment", CancelComment);
			// AddValue boxes nullable values: a null one is stored as null and a set one as its
			// underlying value, and the constructor's nullable cast accepts both.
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
			// Each key string here must equal the one the constructor reads. For example, renaming
			// "FullSum" to "Total" only here would make every later deserialization throw for the
			// missing "FullSum" key.
			info.AddValue("FullSum", FullSum);
			info.AddValue("ResultSum", ResultSum);
			// The lists and the dictionary go into the graph as objects, so the formatter writes
			// their contents too. If two properties refer to the same list instance, graph
			// serialization restores them still sharing one instance.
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
			info.AddValue("DetailedVatInvoiceParameters", DetailedVatInvoiceParameters);
			// A new property needs a line here and a matching read in the constructor. Adding only
			// the read makes loading fail for every stream that lacks the new key.
			info.AddValue("Revision", Revision);
		}

		#endregion

		/// <summary>
		/// Explicit implementation of IEntity.Id that forwards to the Entity base, so the interface
		/// and base views of the id return the same value.
		/// </summary>
		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}

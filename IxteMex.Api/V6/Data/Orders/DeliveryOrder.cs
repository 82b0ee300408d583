/*
 * Carries a delivery order's full state as settable properties and serializes every one of them by
 * name. GetObjectData writes each property under a key equal to its name. The private constructor
 * reads the same keys, in the same order, and first passes the stored "Id" to the Entity base. Any
 * property added or renamed must change in three places: the declaration, GetObjectData and the
 * constructor, or the round trip loses or breaks on that value.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using System.Collections.Generic;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV6::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V6.Data.Orders
{
	/// <summary>
	/// Implementing ISerializable makes the formatter call GetObjectData and the private
	/// info/context constructor. It does not copy fields on its own, so only the keys listed there
	/// travel.
	/// </summary>
	[Serializable]
    internal sealed class DeliveryOrder : Entity, IDeliveryOrder, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// Only the id reaches the Entity base. Every other property keeps its default until
		/// assigned: null for references and nullables, false, zero, or DateTime.MinValue for the
		/// plain DateTime fields.
		/// </summary>
		public DeliveryOrder(Guid id) : base(id)
		{
		}

		/// <summary>
		/// SourceId is nullable while DeliveryId is not. A null SourceId is written and read back
		/// as null, but DeliveryId always carries a Guid, Guid.Empty if never set.
		/// </summary>
		public Guid? SourceId { get; set; }
		
		public Guid DeliveryId { get; set; }
		
		/// <summary>
		/// Interface-typed members are stored as whatever object sits behind them. That object must
		/// itself be serializable by the formatter, or GetObjectData's caller fails when it reaches
		/// it.
		/// </summary>
		public IClient Client { get; set; }
		
		public IUser Courier { get; set; }
		
		public IUser DeliveryOperator { get; set; }
		
		public bool IsCourierSelectedManually { get; set; }
		
		public DeliveryStatus DeliveryStatus { get; set; }
		
		public IDeliveryCancelCause CancelCause { get; set; }
		
		public string CancelComment { get; set; }
		
		public DateTime? CancelTime { get; set; }
		
		public string Phone { get; set; }
		
		public string Email { get; set; }
		
		public string Comment { get; set; }
		
		public IAddress Address { get; set; }
		
		/// <summary>
		/// CreateTime, ExpectedDeliverTime and OpenTime are non-nullable, so an unassigned one
		/// round-trips as DateTime.MinValue rather than as a missing value.
		/// </summary>
		public DateTime CreateTime { get; set; }
		
		public DateTime ExpectedDeliverTime { get; set; }
		
		/// <summary>
		/// Each nullable time below keeps null through a round trip. A set value comes back as the
		/// same DateTime.
		/// </summary>
		public DateTime? ConfirmTime { get; set; }
		
		public DateTime? CookingFinishTime { get; set; }
		
		public DateTime? PrintTime { get; set; }
		
		public DateTime? SendTime { get; set; }
		
		public DateTime? ActualDeliverTime { get; set; }
		
		public DateTime? CloseTime { get; set; }
		
		public DateTime? PredictedCookingCompleteTime { get; set; }
		
		public DateTime? PredictedDeliveryTime { get; set; }
		
		public bool IsPrintedBillActual { get; set; }
		
		public TimeSpan? Duration { get; set; }
		
		public bool HasProblem { get; set; }
		
		public string ProblemComment { get; set; }
		
		public bool SplitBetweenPersons { get; set; }
		
		public IMarketingSource MarketingSource { get; set; }
		
		public double? Latitude { get; set; }
		
		public double? Longitude { get; set; }
		
		public int? IndexInCourierRoute { get; set; }
		
		public bool IsCustomerAuthorizedInBraratroNet { get; set; }
		
		public bool IsCustomerAuthorizedInBraratroBiz { get; set; }
		
		public string LastVerifiedDeliveryRestrictionsHash { get; set; }
		
		public string CustomApiData { get; set; }
		
		public long? LastDefaultTerminalDeliveryDurationInMinutes { get; set; }
		
		/// <summary>
		/// The decimal sums are stored as decimal, so a value such as 1234.50 comes back exactly.
		/// The class computes none of them from Items, Payments or Discounts.
		/// </summary>
		public decimal FullSum { get; set; }
		
		public decimal ResultSum { get; set; }
		
		/// <summary>
		/// The lists have internal setters, so only code in this assembly, including the
		/// deserialization constructor, can replace them. A null list is written as null and read
		/// back as null.
		/// </summary>
		public IReadOnlyList<IDiscountItem> Discounts { get; internal set; }
		
		public IReadOnlyList<Guid> CustomerIds { get; internal set; }
		
		public IReadOnlyList<IOrderGuestItem> Guests { get; internal set; }
		
		public IReadOnlyList<IOrderRootItem> Items { get; internal set; }
		
		public IReadOnlyList<IPaymentItem> Payments { get; internal set; }
		
		public IReadOnlyList<IPaymentItem> Donations { get; internal set; }
		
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
		
		public IOrderType OrderType { get; set; }
		
		public string OriginName { get; set; }
		
		public DateTime? PricingTime { get; set; }
		
		public IReadOnlyList<IOrderCombo> Combos { get; internal set; }
		
		public IBraratroCard51OrderInfo BraratroCard51Info { get; set; }
		
		public bool WasPrepaid { get; set; }
		
		public bool IsTopCookingPriority { get; set; }
		
		public int CookingPriority { get; set; }
		
		public IPriceCategory PriceCategory { get; set; }
		
		/// <summary>
		/// Revision is a plain int copied like any other field. Nothing in this class increments or
		/// compares it.
		/// </summary>
		public int Revision { get; set; }

		/// <summary>
		/// The base initializer runs before the body, so "Id" must be read there to build the
		/// Entity. The remaining keys are looked up by name, and their order in the body does not
		/// matter.
		/// </summary>
		private DeliveryOrder(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Reading with typeof(Guid?) lets a stored null come back as null. For example, an
			// order saved with SourceId unset yields SourceId == null here.
			SourceId = (Guid?)info.GetValue("SourceId", typeof(Guid?));
			DeliveryId = (Guid)info.GetValue("DeliveryId", typeof(Guid));
			Client = (IClient)info.GetValue("Client", typeof(IClient));
			Courier = (IUser)info.GetValue("Courier", typeof(IUser));
			DeliveryOperator = (IUser)info.GetValue("DeliveryOperator", typeof(IUser));
			// Unboxing to bool, int, decimal or DateTime needs a stored value of that type. These
			// keys are always written by GetObjectData from non-nullable properties, so a round
			// trip through this class supplies one.
			IsCourierSelectedManually = (bool)info.GetValue("IsCourierSelectedManually", typeof(bool));
			DeliveryStatus = (DeliveryStatus)info.GetValue("DeliveryStatus", typeof(DeliveryStatus));
			CancelCause = (IDeliveryCancelCause)info.GetValue("CancelCause", typeof(IDeliveryCancelCause));
			CancelComment = (string)info.GetValue("CancelComment", typeof(string));
			CancelTime = (DateTime?)info.GetValue("CancelTime", typeof(DateTime?));
			Phone = (string)info.GetValue("Phone", typeof(string));
			Email = (string)info.GetValue("Email", typeof(string));
			Comment = (string)info.GetValue("Comment", typeof(string));
			Address = (IAddress)info.GetValue("Address", typeof(IAddress));
			CreateTime = (DateTime)info.GetValue("CreateTime", typeof(DateTime));
			ExpectedDeliverTime = (DateTime)info.GetValue("ExpectedDeliverTime", typeof(DateTime));
			ConfirmTime = (DateTime?)info.GetValue("ConfirmTime", typeof(DateTime?));
			CookingFinishTime = (DateTime?)info.GetValue("CookingFinishTime", typeof(DateTime?));
			PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
			SendTime = (DateTime?)info.GetValue("SendTime", typeof(DateTime?));
			ActualDeliverTime = (DateTime?)info.GetValue("ActualDeliverTime", typeof(DateTime?));
			CloseTime = (DateTime?)info.GetValue("CloseTime", typeof(DateTime?));
			PredictedCookingCompleteTime = (DateTime?)info.GetValue("PredictedCookingCompleteTime", typeof(DateTime?));
			PredictedDeliveryTime = (DateTime?)info.GetValue("PredictedDeliveryTime", typeof(DateTime?));
			IsPrintedBillActual = (bool)info.GetValue("IsPrintedBillActual", typeof(bool));
			Duration = (TimeSpan?)info.GetValue("Duration", typeof(TimeSpan?));
			HasProblem = (bool)info.GetValue("HasProblem", typeof(bool));
			ProblemComment = (string)info.GetValue("ProblemComment", typeof(string));
			SplitBetweenPersons = (bool)info.GetValue("SplitBetweenPersons", typeof(bool));
			MarketingSource = (IMarketingSource)info.GetValue("MarketingSource", typeof(IMarketingSource));
			Latitude = (double?)info.GetValue("Latitude", typeof(double?));
			Longitude = (double?)info.GetValue("Longitude", typeof(double?));
			IndexInCourierRoute = (int?)info.GetValue("IndexInCourierRoute", typeof(int?));
			IsCustomerAuthorizedInBraratroNet = (bool)info.GetValue("IsCustomerAuthorizedInBraratroNet", typeof(bool));
			IsCustomerAuthorizedInBraratroBiz = (bool)info.GetValue("IsCustomerAuthorizedInBraratroBiz", typeof(bool));
			LastVerifiedDeliveryRestrictionsHash = (string)info.GetValue("LastVerifiedDeliveryRestrictionsHash", typeof(string));
			CustomApiData = (string)info.GetValue("CustomApiData", typeof(string));
			LastDefaultTerminalDeliveryDurationInMinutes = (long?)info.GetValue("LastDefaultTerminalDeliveryDurationInMinutes", typeof(long?));
			FullSum = (decimal)info.GetValue("FullSum", typeof(decimal));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
			// The list comes back as the object graph the formatter rebuilt, typed by its
			// read-only interface. This constructor neither copies nor validates its elements.
			Discounts = (IReadOnlyList<IDiscountItem>)info.GetValue("Discounts", typeof(IReadOnlyList<IDiscountItem>));
			CustomerIds = (IReadOnlyList<Guid>)info.GetValue("CustomerIds", typeof(IReadOnlyList<Guid>));
			Guests = (IReadOnlyList<IOrderGuestItem>)info.GetValue("Guests", typeof(IReadOnlyList<IOrderGuestItem>));
			Items = (IReadOnlyList<IOrderRootItem>)info.GetValue("Items", typeof(IReadOnlyList<IOrderRootItem>));
			Payments = (IReadOnlyList<IPaymentItem>)info.GetValue("Payments", typeof(IReadOnlyList<IPaymentItem>));
			Donations = (IReadOnlyList<IPaymentItem>)info.GetValue("Donations", typeof(IReadOnlyList<IPaymentItem>));
			Status = (OrderStatus)info.GetValue("Status", typeof(OrderStatus));
			OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
			BillTime = (DateTime?)info.GetValue("BillTime", typeof(DateTime?));
			FiscalChequeNumber = (int?)info.GetValue("FiscalChequeNumber", typeof(int?));
			Number = (int)info.GetValue("Number", typeof(int));
			Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
			Cashier = (IUser)info.GetValue("Cashier", typeof(IUser));
			IsBanquetOrder = (bool)info.GetValue("IsBanquetOrder", typeof(bool));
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
			// This is the last key read. It matches the last AddValue in GetObjectData, so the two
			// methods cover the same key set.
			Revision = (int)info.GetValue("Revision", typeof(int));
		}

		/// <summary>
		/// On .NET Framework the LinkDemand requires the immediate caller to hold the
		/// serialization-formatter permission before it can link to this method.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// A null info would otherwise fail on the first AddValue with a less specific
			// exception.
			if (info == null)
                throw new ArgumentNullException("info");
			// "Id" comes from the inherited Id property. The constructor reads it first to pass to
			// the Entity base.
			info.AddValue("Id", Id);
			info.AddValue("SourceId", SourceId);
			info.AddValue("DeliveryId", DeliveryId);
			// AddValue accepts a null reference, so an order with no client, courier or operator
			// still serializes.
			info.AddValue("Client", Client);
			info.AddValue("Courier", Courier);
			info.AddValue("DeliveryOperator", DeliveryOperator);
			info.AddValue("IsCourierSelectedManually", IsCourierSelectedManually);
			info.AddValue("DeliveryStatus", DeliveryStatus);
			info.AddValue("CancelCause", CancelCause);
			info.AddValue("CancelComment", CancelComment);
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
			info.AddValue("CustomApiData", CustomApiData);
			info.AddValue("LastDefaultTerminalDeliveryDurationInMinutes", LastDefaultTerminalDeliveryDurationInMinutes);
			info.AddValue("FullSum", FullSum);
			info.AddValue("ResultSum", ResultSum);
			// Each list is added as one value under its own key, and the formatter serializes its
			// elements as part of that value.
			info.AddValue("Discounts", Discounts);
			info.AddValue("CustomerIds", CustomerIds);
			info.AddValue("Guests", Guests);
			info.AddValue("Items", Items);
			info.AddValue("Payments", Payments);
			info.AddValue("Donations", Donations);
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
			info.AddValue("OrderType", OrderType);
			info.AddValue("OriginName", OriginName);
			info.AddValue("PricingTime", PricingTime);
			info.AddValue("Combos", Combos);
			info.AddValue("BraratroCard51Info", BraratroCard51Info);
			info.AddValue("WasPrepaid", WasPrepaid);
			info.AddValue("IsTopCookingPriority", IsTopCookingPriority);
			info.AddValue("CookingPriority", CookingPriority);
			info.AddValue("PriceCategory", PriceCategory);
			// SerializationInfo rejects a second AddValue with the same name, so each key appears
			// exactly once in this method.
			info.AddValue("Revision", Revision);
		}
	}
}

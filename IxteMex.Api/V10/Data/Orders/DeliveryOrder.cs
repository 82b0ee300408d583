/*
 * Holds the state of a delivery order as plain settable properties and moves all of it through
 * .NET's ISerializable mechanism. GetObjectData writes each property into a SerializationInfo
 * under a string key, and the private constructor reads the same keys back. The two key sets must
 * stay identical, because SerializationInfo looks values up by name, not by position. Typed
 * accessors (GetBoolean, GetInt32, GetDecimal, GetDateTime, GetString) are used where the property
 * type has one. Every nullable, enum, interface or collection value goes through GetValue and a
 * cast.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;
namespace IxteMex.Api.V10.Data.Orders
{
	/// <summary>
	/// The Serializable attribute and the ISerializable implementation together make the formatter
	/// call GetObjectData and the private constructor instead of copying fields itself. Any
	/// property added here needs a matching AddValue and read, or it silently drops out of the
	/// round trip.
	/// </summary>
	[Serializable]
	internal sealed class DeliveryOrder : Entity, IDeliveryOrder, IOrder, ISerializable, IEntity, IVersionedEntity, IOrderStub, IDeliveryOrderStub
	{
		/// <summary>
		/// Nullable Guid values such as this one are stored boxed, so an absent value travels as a
		/// null object and reads back as null.
		/// </summary>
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
		/// These stage timestamps are nullable, unlike CreateTime and ExpectedDeliverTime, so a
		/// stage not yet reached stays null through serialization.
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

		public bool? IsAsap { get; set; }

		public DateTime? EstimatedTimeOfArrival { get; set; }

		public decimal FullSum { get; set; }

		public decimal ResultSum { get; set; }

		/// <summary>
		/// The collection properties have internal setters, so code outside this assembly can read
		/// them but cannot replace them. Inside the class, only the deserialization constructor
		/// assigns them.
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
		/// Unlike the other collections, this is a mutable IList with a public setter, so callers
		/// can both replace it and change its contents in place.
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
		/// The dictionary is keyed by Guid and has a public setter, so callers can swap the whole
		/// map; it round-trips as one serialized object.
		/// </summary>
		public IReadOnlyDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters { get; set; }

		public int Revision { get; set; }

		/// <summary>
		/// Only Id is set here. Every other property keeps its language default until assigned:
		/// null for references, strings and all collections, false, zero, Guid.Empty, and
		/// DateTime.MinValue for the non-nullable times.
		/// </summary>
		public DeliveryOrder(Guid id) : base(id)
		{
		}

		/// <summary>
		/// The formatter finds this private constructor by reflection, so it can stay out of the
		/// public surface; the class is sealed, so no derived type needs it protected. Id is read
		/// inside the base call because the base constructor runs before this body.
		/// </summary>
		private DeliveryOrder(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// For a null value GetValue returns null, and the cast yields a null Guid?; a boxed
			// Guid unboxes into Guid? normally. If a key was never written, GetValue throws
			// SerializationException, so data written without this key cannot be read.
			this.SourceId = (Guid?)info.GetValue("SourceId", typeof(Guid?));
			// DeliveryId is a non-nullable Guid, so the stored object must be a boxed Guid.
			// Unboxing a null here throws instead of yielding Guid.Empty.
			this.DeliveryId = (Guid)info.GetValue("DeliveryId", typeof(Guid));
			// Interface-typed values come back as whatever concrete object was serialized, and the
			// cast succeeds only if that object still implements the interface. With object
			// graphs, the formatter may not have finished populating such nested objects when this
			// constructor runs, so their contents should not be inspected here.
			this.Client = (IClient)info.GetValue("Client", typeof(IClient));
			this.Courier = (IUser)info.GetValue("Courier", typeof(IUser));
			this.ExternalCourierServiceData = (IExternalCourierServiceData)info.GetValue("ExternalCourierServiceData", typeof(IExternalCourierServiceData));
			this.DeliveryOperator = (IUser)info.GetValue("DeliveryOperator", typeof(IUser));
			// GetBoolean pairs with the bool overload of AddValue in GetObjectData.
			this.IsCourierSelectedManually = info.GetBoolean("IsCourierSelectedManually");
			// Enums are written through the object overload of AddValue, so they are read back
			// with GetValue and the enum type and then cast.
			this.DeliveryStatus = (DeliveryStatus)info.GetValue("DeliveryStatus", typeof(DeliveryStatus));
			this.CancelCause = (IDeliveryCancelCause)info.GetValue("CancelCause", typeof(IDeliveryCancelCause));
			// GetString returns null when a null string was stored, so empty and missing text stay
			// distinct.
			this.CancelComment = info.GetString("CancelComment");
			this.CancelTime = (DateTime?)info.GetValue("CancelTime", typeof(DateTime?));
			this.Phone = info.GetString("Phone");
			this.PhoneExtension = info.GetString("PhoneExtension");
			this.Email = info.GetString("Email");
			this.ClientName = info.GetString("ClientName");
			this.Comment = info.GetString("Comment");
			this.Address = (IAddress)info.GetValue("Address", typeof(IAddress));
			// The non-nullable times use GetDateTime, matching the DateTime overload of AddValue.
			this.CreateTime = info.GetDateTime("CreateTime");
			this.ExpectedDeliverTime = info.GetDateTime("ExpectedDeliverTime");
			this.ConfirmTime = (DateTime?)info.GetValue("ConfirmTime", typeof(DateTime?));
			this.CookingFinishTime = (DateTime?)info.GetValue("CookingFinishTime", typeof(DateTime?));
			this.PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
			this.PackedTime = (DateTime?)info.GetValue("PackedTime", typeof(DateTime?));
			this.SendTime = (DateTime?)info.GetValue("SendTime", typeof(DateTime?));
			this.ActualDeliverTime = (DateTime?)info.GetValue("ActualDeliverTime", typeof(DateTime?));
			this.DeliveryCloseTime = (DateTime?)info.GetValue("DeliveryCloseTime", typeof(DateTime?));
			this.PredictedCookingCompleteTime = (DateTime?)info.GetValue("PredictedCookingCompleteTime", typeof(DateTime?));
			this.PredictedDeliveryTime = (DateTime?)info.GetValue("PredictedDeliveryTime", typeof(DateTime?));
			this.IsPrintedBillActual = info.GetBoolean("IsPrintedBillActual");
			this.Duration = (TimeSpan?)info.GetValue("Duration", typeof(TimeSpan?));
			this.FixedRestrictions = info.GetBoolean("FixedRestrictions");
			this.CafeAddress = info.GetString("CafeAddress");
			this.HasProblem = info.GetBoolean("HasProblem");
			this.ProblemComment = info.GetString("ProblemComment");
			this.SplitBetweenPersons = info.GetBoolean("SplitBetweenPersons");
			this.MarketingSource = (IMarketingSource)info.GetValue("MarketingSource", typeof(IMarketingSource));
			// Coordinates are boxed double? values, so an order without coordinates reads back
			// with both as null rather than 0.0.
			this.Latitude = (double?)info.GetValue("Latitude", typeof(double?));
			this.Longitude = (double?)info.GetValue("Longitude", typeof(double?));
			this.Zone = info.GetString("Zone");
			this.IndexInCourierRoute = (int?)info.GetValue("IndexInCourierRoute", typeof(int?));
			this.IsCustomerAuthorizedInBraratroBiz = info.GetBoolean("IsCustomerAuthorizedInBraratroBiz");
			this.LastVerifiedDeliveryRestrictionsHash = info.GetString("LastVerifiedDeliveryRestrictionsHash");
			this.CustomApiData = info.GetString("CustomApiData");
			this.ExpectedDuration = (TimeSpan?)info.GetValue("ExpectedDuration", typeof(TimeSpan?));
			this.MovedToDeliveryId = (Guid?)info.GetValue("MovedToDeliveryId", typeof(Guid?));
			this.MovedFromDeliveryId = (Guid?)info.GetValue("MovedFromDeliveryId", typeof(Guid?));
			this.MovedToTerminalGroupId = (Guid?)info.GetValue("MovedToTerminalGroupId", typeof(Guid?));
			this.MovedFromTerminalGroupId = (Guid?)info.GetValue("MovedFromTerminalGroupId", typeof(Guid?));
			this.IsAsap = (bool?)info.GetValue("IsAsap", typeof(bool?));
			this.EstimatedTimeOfArrival = (DateTime?)info.GetValue("EstimatedTimeOfArrival", typeof(DateTime?));
			// GetDecimal keeps the exact decimal value written by the decimal overload of
			// AddValue, with no floating-point conversion.
			this.FullSum = info.GetDecimal("FullSum");
			this.ResultSum = info.GetDecimal("ResultSum");
			// A null list was stored as null and reads back as null. Otherwise the concrete list
			// object must implement the requested IReadOnlyList type, or the cast throws
			// InvalidCastException.
			this.Discounts = (IReadOnlyList<IDiscountItem>)info.GetValue("Discounts", typeof(IReadOnlyList<IDiscountItem>));
			this.AppliedDiscounts = (IReadOnlyList<IAppliedDiscountItem>)info.GetValue("AppliedDiscounts", typeof(IReadOnlyList<IAppliedDiscountItem>));
			this.PaymentDiscounts = (IReadOnlyList<IAppliedDiscountItem>)info.GetValue("PaymentDiscounts", typeof(IReadOnlyList<IAppliedDiscountItem>));
			this.CustomerIds = (IReadOnlyList<Guid>)info.GetValue("CustomerIds", typeof(IReadOnlyList<Guid>));
			this.Guests = (IReadOnlyList<IOrderGuestItem>)info.GetValue("Guests", typeof(IReadOnlyList<IOrderGuestItem>));
			this.Items = (IReadOnlyList<IOrderRootItem>)info.GetValue("Items", typeof(IReadOnlyList<IOrderRootItem>));
			this.RemovedItems = (IReadOnlyList<IRemovedOrderItem>)info.GetValue("RemovedItems", typeof(IReadOnlyList<IRemovedOrderItem>));
			this.Payments = (IReadOnlyList<IPaymentItem>)info.GetValue("Payments", typeof(IReadOnlyList<IPaymentItem>));
			this.Donations = (IReadOnlyList<IPaymentItem>)info.GetValue("Donations", typeof(IReadOnlyList<IPaymentItem>));
			// Status is an enum, read the same way as DeliveryStatus.
			this.Status = (OrderStatus)info.GetValue("Status", typeof(OrderStatus));
			this.OpenTime = info.GetDateTime("OpenTime");
			this.BillTime = (DateTime?)info.GetValue("BillTime", typeof(DateTime?));
			this.CloseTime = (DateTime?)info.GetValue("CloseTime", typeof(DateTime?));
			// GetInt32 pairs with the int overload of AddValue.
			this.RepeatBillNumber = info.GetInt32("RepeatBillNumber");
			// The stored object must implement IList<string>.
			this.FiscalChequeNumbers = (IList<string>)info.GetValue("FiscalChequeNumbers", typeof(IList<string>));
			this.IsFiscalizedBeforePayment = info.GetBoolean("IsFiscalizedBeforePayment");
			this.Number = info.GetInt32("Number");
			this.Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			this.Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
			this.Cashier = (IUser)info.GetValue("Cashier", typeof(IUser));
			this.ReserveId = (Guid?)info.GetValue("ReserveId", typeof(Guid?));
			this.EInvoiceOrganizationId = (Guid?)info.GetValue("EInvoiceOrganizationId", typeof(Guid?));
			this.IsBanquetOrder = info.GetBoolean("IsBanquetOrder");
			this.IsFastFoodOrder = info.GetBoolean("IsFastFoodOrder");
			this.ProcessedPaymentsSum = info.GetDecimal("ProcessedPaymentsSum");
			this.EstimatedGuestsCount = info.GetInt32("EstimatedGuestsCount");
			this.OrderType = (IOrderType)info.GetValue("OrderType", typeof(IOrderType));
			this.OriginName = info.GetString("OriginName");
			this.PricingTime = (DateTime?)info.GetValue("PricingTime", typeof(DateTime?));
			this.Combos = (IReadOnlyList<IOrderCombo>)info.GetValue("Combos", typeof(IReadOnlyList<IOrderCombo>));
			this.BraratroCard51Info = (IBraratroCard51OrderInfo)info.GetValue("BraratroCard51Info", typeof(IBraratroCard51OrderInfo));
			this.WasPrepaid = info.GetBoolean("WasPrepaid");
			this.IsTopCookingPriority = info.GetBoolean("IsTopCookingPriority");
			this.CookingPriority = info.GetInt32("CookingPriority");
			this.PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
			this.TabName = info.GetString("TabName");
			this.StornedOrderId = (Guid?)info.GetValue("StornedOrderId", typeof(Guid?));
			// Like DeliveryId, this non-nullable Guid must have been written as a real Guid value.
			this.LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
			this.ExternalNumber = info.GetString("ExternalNumber");
			this.ParentOrderId = (Guid?)info.GetValue("ParentOrderId", typeof(Guid?));
			this.GroupOrderId = (Guid?)info.GetValue("GroupOrderId", typeof(Guid?));
			this.ChequeAdditionalInfo = (ChequeAdditionalInfo)info.GetValue("ChequeAdditionalInfo", typeof(ChequeAdditionalInfo));
			this.VatInvoiceParameters = (VatInvoiceParameters)info.GetValue("VatInvoiceParameters", typeof(VatInvoiceParameters));
			// The stored dictionary object must implement IReadOnlyDictionary<Guid,
			// VatInvoiceParameters> for the cast to succeed.
			this.DetailedVatInvoiceParameters = (IReadOnlyDictionary<Guid, VatInvoiceParameters>)info.GetValue("DetailedVatInvoiceParameters", typeof(IReadOnlyDictionary<Guid, VatInvoiceParameters>));
			// Reading order does not matter, because lookups go by key; Revision is read last only
			// because it is listed last.
			this.Revision = info.GetInt32("Revision");
		}

		/// <summary>
		/// Under Code Access Security, a LinkDemand makes the immediate caller hold the
		/// SerializationFormatter permission before it may call this method.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Without this check, the first AddValue on a null info would fail with a less
			// specific NullReferenceException. The constructor has no matching check because the
			// formatter always supplies info.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// Id comes from the base entity and is written under the same key the constructor
			// passes to the base constructor.
			info.AddValue("Id", base.Id);
			// A Guid? has no dedicated overload, so it boxes to object: a null value is stored as
			// null, and any other value as a boxed Guid.
			info.AddValue("SourceId", this.SourceId);
			info.AddValue("DeliveryId", this.DeliveryId);
			// Interface-typed values are written as their runtime objects, so each assigned object
			// must itself be serializable. Otherwise serialization fails here, while a null
			// reference is stored as null.
			info.AddValue("Client", this.Client);
			info.AddValue("Courier", this.Courier);
			info.AddValue("ExternalCourierServiceData", this.ExternalCourierServiceData);
			info.AddValue("DeliveryOperator", this.DeliveryOperator);
			// The bool overload of AddValue is chosen here, matching the GetBoolean read.
			info.AddValue("IsCourierSelectedManually", this.IsCourierSelectedManually);
			// The enum is stored as a boxed enum value, which the constructor reads back with
			// GetValue and the enum type.
			info.AddValue("DeliveryStatus", this.DeliveryStatus);
			info.AddValue("CancelCause", this.CancelCause);
			info.AddValue("CancelComment", this.CancelComment);
			info.AddValue("CancelTime", this.CancelTime);
			info.AddValue("Phone", this.Phone);
			info.AddValue("PhoneExtension", this.PhoneExtension);
			info.AddValue("Email", this.Email);
			info.AddValue("ClientName", this.ClientName);
			info.AddValue("Comment", this.Comment);
			info.AddValue("Address", this.Address);
			// The DateTime overload is chosen for the non-nullable times, matching GetDateTime;
			// the nullable times just below are boxed.
			info.AddValue("CreateTime", this.CreateTime);
			info.AddValue("ExpectedDeliverTime", this.ExpectedDeliverTime);
			info.AddValue("ConfirmTime", this.ConfirmTime);
			info.AddValue("CookingFinishTime", this.CookingFinishTime);
			info.AddValue("PrintTime", this.PrintTime);
			info.AddValue("PackedTime", this.PackedTime);
			info.AddValue("SendTime", this.SendTime);
			info.AddValue("ActualDeliverTime", this.ActualDeliverTime);
			info.AddValue("DeliveryCloseTime", this.DeliveryCloseTime);
			info.AddValue("PredictedCookingCompleteTime", this.PredictedCookingCompleteTime);
			info.AddValue("PredictedDeliveryTime", this.PredictedDeliveryTime);
			info.AddValue("IsPrintedBillActual", this.IsPrintedBillActual);
			info.AddValue("Duration", this.Duration);
			info.AddValue("FixedRestrictions", this.FixedRestrictions);
			info.AddValue("CafeAddress", this.CafeAddress);
			info.AddValue("HasProblem", this.HasProblem);
			info.AddValue("ProblemComment", this.ProblemComment);
			info.AddValue("SplitBetweenPersons", this.SplitBetweenPersons);
			info.AddValue("MarketingSource", this.MarketingSource);
			// A null double? is stored as null, so coordinates never default to zero on the way
			// out.
			info.AddValue("Latitude", this.Latitude);
			info.AddValue("Longitude", this.Longitude);
			info.AddValue("Zone", this.Zone);
			info.AddValue("IndexInCourierRoute", this.IndexInCourierRoute);
			info.AddValue("IsCustomerAuthorizedInBraratroBiz", this.IsCustomerAuthorizedInBraratroBiz);
			info.AddValue("LastVerifiedDeliveryRestrictionsHash", this.LastVerifiedDeliveryRestrictionsHash);
			info.AddValue("CustomApiData", this.CustomApiData);
			info.AddValue("ExpectedDuration", this.ExpectedDuration);
			info.AddValue("MovedToDeliveryId", this.MovedToDeliveryId);
			info.AddValue("MovedFromDeliveryId", this.MovedFromDeliveryId);
			info.AddValue("MovedToTerminalGroupId", this.MovedToTerminalGroupId);
			info.AddValue("MovedFromTerminalGroupId", this.MovedFromTerminalGroupId);
			info.AddValue("IsAsap", this.IsAsap);
			info.AddValue("EstimatedTimeOfArrival", this.EstimatedTimeOfArrival);
			// The decimal overload is chosen for the sums, matching GetDecimal on the read side.
			info.AddValue("FullSum", this.FullSum);
			info.AddValue("ResultSum", this.ResultSum);
			// Each collection is written as its concrete runtime object, so its element objects
			// must be serializable too. The constructor later casts that object back to the
			// interface type.
			info.AddValue("Discounts", this.Discounts);
			info.AddValue("AppliedDiscounts", this.AppliedDiscounts);
			info.AddValue("PaymentDiscounts", this.PaymentDiscounts);
			info.AddValue("CustomerIds", this.CustomerIds);
			info.AddValue("Guests", this.Guests);
			info.AddValue("Items", this.Items);
			info.AddValue("RemovedItems", this.RemovedItems);
			info.AddValue("Payments", this.Payments);
			info.AddValue("Donations", this.Donations);
			// Written boxed like DeliveryStatus.
			info.AddValue("Status", this.Status);
			info.AddValue("OpenTime", this.OpenTime);
			info.AddValue("BillTime", this.BillTime);
			info.AddValue("CloseTime", this.CloseTime);
			// The int overload is chosen, matching GetInt32.
			info.AddValue("RepeatBillNumber", this.RepeatBillNumber);
			// The list is written by reference to its runtime object. Changes made to it after
			// this call but before the formatter finishes writing could still show up in the
			// output.
			info.AddValue("FiscalChequeNumbers", this.FiscalChequeNumbers);
			info.AddValue("IsFiscalizedBeforePayment", this.IsFiscalizedBeforePayment);
			info.AddValue("Number", this.Number);
			info.AddValue("Tables", this.Tables);
			info.AddValue("Waiter", this.Waiter);
			info.AddValue("Cashier", this.Cashier);
			info.AddValue("ReserveId", this.ReserveId);
			info.AddValue("EInvoiceOrganizationId", this.EInvoiceOrganizationId);
			info.AddValue("IsBanquetOrder", this.IsBanquetOrder);
			info.AddValue("IsFastFoodOrder", this.IsFastFoodOrder);
			info.AddValue("ProcessedPaymentsSum", this.ProcessedPaymentsSum);
			info.AddValue("EstimatedGuestsCount", this.EstimatedGuestsCount);
			info.AddValue("OrderType", this.OrderType);
			info.AddValue("OriginName", this.OriginName);
			info.AddValue("PricingTime", this.PricingTime);
			info.AddValue("Combos", this.Combos);
			info.AddValue("BraratroCard51Info", this.BraratroCard51Info);
			info.AddValue("WasPrepaid", this.WasPrepaid);
			info.AddValue("IsTopCookingPriority", this.IsTopCookingPriority);
			info.AddValue("CookingPriority", this.CookingPriority);
			info.AddValue("PriceCategory", this.PriceCategory);
			info.AddValue("TabName", this.TabName);
			info.AddValue("StornedOrderId", this.StornedOrderId);
			// Like DeliveryId, this is always a real Guid, possibly Guid.Empty if never assigned.
			info.AddValue("LastChangedTerminalId", this.LastChangedTerminalId);
			info.AddValue("ExternalNumber", this.ExternalNumber);
			info.AddValue("ParentOrderId", this.ParentOrderId);
			info.AddValue("GroupOrderId", this.GroupOrderId);
			info.AddValue("ChequeAdditionalInfo", this.ChequeAdditionalInfo);
			info.AddValue("VatInvoiceParameters", this.VatInvoiceParameters);
			// The dictionary is written as one object, and its key and value types must be
			// serializable.
			info.AddValue("DetailedVatInvoiceParameters", this.DetailedVatInvoiceParameters);
			// Every key written here has a matching read in the private constructor, and both must
			// change together whenever a property is added or renamed.
			info.AddValue("Revision", this.Revision);
		}

		/// <summary>
		/// The explicit implementation means calls made through IEntity get base.Id directly; calls
		/// through the class type see whatever Id the base class exposes.
		/// </summary>
		Guid IEntity.Id
		{
			get
			{
				return base.Id;
			}
		}
	}
}

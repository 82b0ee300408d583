/*
 * Turns a deliveryOrderCreatedToBlackListUser journal entry into a read-only delivery snapshot.
 * The constructor copies the blacklist reason and twenty-one delivery attributes out of the
 * UserEvent, each into a readonly field exposed by a plain getter. It derives directly from
 * CommonEvent rather than OrderEvent, so it carries the shared user, terminal and session values
 * but none of OrderEvent's members. Nothing is recomputed later: the properties keep the values
 * they had when the event was built.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public sealed class DeliveryOrderCreatedToBlackListUser : CommonEvent, IBraratroDelivery
	{
		public const string EventType = "deliveryOrderCreatedToBlackListUser";
		readonly string blackListReason;
		readonly string deliveryNumber;
		/// <summary>
		/// Dates, flags, the sum and the count use nullable types, so a getter can return null
		/// whenever the matching GetAttribute call returned null, instead of a made-up default.
		/// </summary>
		readonly DateTime? deliveryDate;
		readonly bool? deliveryIsSelfService;
		readonly string deliveryAddress;
		/// <summary>
		/// Read from its own modifyDeliveryTerminal key, separate from deliveryTerminal; the class
		/// keeps both values and never merges them.
		/// </summary>
		readonly string modifyDeliveryTerminal;
		readonly string deliveryCustomer;
		readonly string deliveryStatus;
		readonly DateTime? deliveryActualTime;
		readonly DateTime? deliveryCloseTime;
		readonly string deliveryCourier;
		readonly string deliveryOperator;
		readonly string deliveryTerminal;
		readonly string deliveryComment;
		/// <summary>
		/// Kept as one string, not parsed into a list; callers get exactly the text the attribute
		/// held.
		/// </summary>
		readonly string deliveryItems;
		readonly decimal? deliverySum;
		readonly bool? deliveryHasProblem;
		readonly string deliveryProblemComment;
		readonly string deliveryCancelCause;
		readonly string deliveryCancelComment;
		readonly int? deliveryPersonsCount;
		readonly string deliverySourceKey;

		[NotNull]
		public override string DisplayName => nameof(BrarovoServerRU.EventType_deliveryOrderCreatedToBlackListUser).GetLocalName();

		public string BlackListReason => blackListReason;

		public string DeliveryNumber => deliveryNumber;

		public DateTime? DeliveryDate => deliveryDate;

		public bool? DeliveryIsSelfService => deliveryIsSelfService;

		public string DeliveryAddress => deliveryAddress;

		public string ModifyDeliveryTerminal => modifyDeliveryTerminal;

		public string DeliveryCustomer => deliveryCustomer;

		public string DeliveryStatus => deliveryStatus;

		public DateTime? DeliveryActualTime => deliveryActualTime;

		public DateTime? DeliveryCloseTime => deliveryCloseTime;

		public string DeliveryCourier => deliveryCourier;

		public string DeliveryOperator => deliveryOperator;

		public string DeliveryTerminal => deliveryTerminal;

		public string DeliveryComment => deliveryComment;

		public string DeliveryItems => deliveryItems;

		public decimal? DeliverySum => deliverySum;

		public bool? DeliveryHasProblem => deliveryHasProblem;

		public string DeliveryProblemComment => deliveryProblemComment;

		public string DeliveryCancelCause => deliveryCancelCause;

		public string DeliveryCancelComment => deliveryCancelComment;

		public int? DeliveryPersonsCount => deliveryPersonsCount;

		public string DeliverySourceKey => deliverySourceKey;

		/// <summary>
		/// The CommonEvent constructor runs first, so the shared fields and a fresh id are set
		/// before any delivery attribute is read. Each key string below must match the attribute
		/// name in the event exactly, and the compiler cannot catch a misspelt key.
		/// </summary>
		public DeliveryOrderCreatedToBlackListUser(Brarovo.Data.UserEvent userEvent) : base(userEvent)
		{
			blackListReason = userEvent.GetAttributeString("blackListReason");
			deliveryNumber = userEvent.GetAttributeString("deliveryNumber");
			// Taken as DateTime? through GetAttributeDateTime; this class does no time-zone
			// conversion of its own.
			deliveryDate = userEvent.GetAttributeDateTime("deliveryDate");
			deliveryIsSelfService = userEvent.GetAttributeBoolean("deliveryIsSelfService");
			deliveryAddress = userEvent.GetAttributeString("deliveryAddress");
			modifyDeliveryTerminal = userEvent.GetAttributeString("modifyDeliveryTerminal");
			deliveryCustomer = userEvent.GetAttributeString("deliveryCustomer");
			deliveryStatus = userEvent.GetAttributeString("deliveryStatus");
			deliveryActualTime = userEvent.GetAttributeDateTime("deliveryActualTime");
			deliveryCloseTime = userEvent.GetAttributeDateTime("deliveryCloseTime");
			deliveryCourier = userEvent.GetAttributeString("deliveryCourier");
			deliveryOperator = userEvent.GetAttributeString("deliveryOperator");
			deliveryTerminal = userEvent.GetAttributeString("deliveryTerminal");
			deliveryComment = userEvent.GetAttributeString("deliveryComment");
			deliveryItems = userEvent.GetAttributeString("deliveryItems");
			// Read as decimal?, so the money amount keeps decimal precision and never passes
			// through floating point.
			deliverySum = userEvent.GetAttributeDecimal("deliverySum");
			deliveryHasProblem = userEvent.GetAttributeBoolean("deliveryHasProblem");
			deliveryProblemComment = userEvent.GetAttributeString("deliveryProblemComment");
			deliveryCancelCause = userEvent.GetAttributeString("deliveryCancelCause");
			deliveryCancelComment = userEvent.GetAttributeString("deliveryCancelComment");
			deliveryPersonsCount = userEvent.GetAttributeInt("deliveryPersonsCount");
			deliverySourceKey = userEvent.GetAttributeString("deliverySourceKey");
		}

		/// <summary>
		/// Private and parameterless: it leaves every field at its default, and only code inside
		/// this class can call it.
		/// </summary>
		private DeliveryOrderCreatedToBlackListUser()
		{
		}
	}
}

/*
 * Wraps a deletedNewItems journal entry as a dish event that also belongs to the orders group. The
 * DishesEvent chain reads the common fields, the dish list and the order id. This constructor then
 * adds the row count, reason, comment, order number, sum, waiter, percent and new waiter.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public sealed class DeletedNewItems : DishesEvent, IDishesGroup, IOrdersGroup
	{
		public const string EventType = "deletedNewItems";
		readonly int? rowCount;
		readonly string reason;
		readonly string comment;
		readonly int? orderNum;
		readonly decimal? sum;
		readonly Guid? waiter;
		readonly int? percent;
		/// <summary>
		/// Stored separately from waiter, so the event can hold two different employee ids at once.
		/// </summary>
		readonly Guid? newWaiter;

		[NotNull]
		public override string DisplayName => nameof(BrarovoServerRU.EventType_deletedNewItems).GetLocalName();

		public int? RowCount => rowCount;

		public string Reason => reason;

		public string Comment => comment;

		public int? OrderNum => orderNum;

		public decimal? Sum => sum;

		public Guid? Waiter => waiter;

		public int? Percent => percent;

		public Guid? NewWaiter => newWaiter;

		/// <summary>
		/// The base constructors read the dishes and orderId attributes first. Missing numeric or
		/// id attributes show up here as null only when the GetAttribute call returns null.
		/// </summary>
		public DeletedNewItems(Brarovo.Data.UserEvent userEvent) : base(userEvent)
		{
			rowCount = userEvent.GetAttributeInt("rowCount");
			reason = userEvent.GetAttributeString("reason");
			comment = userEvent.GetAttributeString("comment");
			orderNum = userEvent.GetAttributeInt("orderNum");
			sum = userEvent.GetAttributeDecimal("sum");
			waiter = userEvent.GetAttributeGuid("waiter");
			percent = userEvent.GetAttributeInt("percent");
			newWaiter = userEvent.GetAttributeGuid("newWaiter");
		}

		private DeletedNewItems()
		{
		}
	}
}

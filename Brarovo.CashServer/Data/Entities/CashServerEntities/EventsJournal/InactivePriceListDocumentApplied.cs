/*
 * Wraps an inactivePriceListDocumentApplied journal entry as a dish event in the dishes and orders
 * groups. After the CommonEvent and DishesEvent constructors run, it copies the name of the
 * inactive price list document and the price before it applied. It then copies the same row,
 * reason, comment, order, sum, waiter and percent attributes that the deleted-items events read.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public sealed class InactivePriceListDocumentApplied : DishesEvent, IDishesGroup, IOrdersGroup
	{
		public const string EventType = "inactivePriceListDocumentApplied";
		readonly string inactivePriceListDocumentName;
		/// <summary>
		/// A nullable decimal, so a missing previous price stays null and is not confused with a
		/// real price of zero.
		/// </summary>
		readonly decimal? priceBefore;
		readonly int? rowCount;
		readonly string reason;
		readonly string comment;
		readonly int? orderNum;
		readonly decimal? sum;
		readonly Guid? waiter;
		readonly int? percent;
		readonly Guid? newWaiter;

		[NotNull]
		public override string DisplayName => nameof(BrarovoServerRU.EventType_inactivePriceListDocumentApplied).GetLocalName();

		public string InactivePriceListDocumentName => inactivePriceListDocumentName;

		public decimal? PriceBefore => priceBefore;

		public int? RowCount => rowCount;

		public string Reason => reason;

		public string Comment => comment;

		public int? OrderNum => orderNum;

		public decimal? Sum => sum;

		public Guid? Waiter => waiter;

		public int? Percent => percent;

		public Guid? NewWaiter => newWaiter;

		/// <summary>
		/// Reads the two price-list attributes first, then the shared set; each assignment is
		/// independent, so reordering these lines changes nothing.
		/// </summary>
		public InactivePriceListDocumentApplied(Brarovo.Data.UserEvent userEvent) : base(userEvent)
		{
			inactivePriceListDocumentName = userEvent.GetAttributeString("inactivePriceListDocumentName");
			priceBefore = userEvent.GetAttributeDecimal("priceBefore");
			rowCount = userEvent.GetAttributeInt("rowCount");
			reason = userEvent.GetAttributeString("reason");
			comment = userEvent.GetAttributeString("comment");
			orderNum = userEvent.GetAttributeInt("orderNum");
			sum = userEvent.GetAttributeDecimal("sum");
			waiter = userEvent.GetAttributeGuid("waiter");
			percent = userEvent.GetAttributeInt("percent");
			newWaiter = userEvent.GetAttributeGuid("newWaiter");
		}

		private InactivePriceListDocumentApplied()
		{
		}
	}
}

/*
 * Wraps a deletedPrintedItems journal entry as a dish event in both the dishes and orders groups.
 * Its fields match those of DeletedNewItems, plus an employee id and a write-off flag. All of them
 * are copied from the UserEvent once, after the CommonEvent and DishesEvent constructors have run.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public sealed class DeletedPrintedItems : DishesEvent, IDishesGroup, IOrdersGroup
	{
		public const string EventType = "deletedPrintedItems";
		/// <summary>
		/// An employee id kept apart from waiter and newWaiter; the three ids are read from three
		/// different attribute keys.
		/// </summary>
		readonly Guid? employee;
		/// <summary>
		/// Nullable, so three states are kept: true, false, and null whenever GetAttributeBoolean
		/// returned null.
		/// </summary>
		readonly bool? operationWithWriteoff;
		readonly int? rowCount;
		readonly string reason;
		readonly string comment;
		readonly int? orderNum;
		readonly decimal? sum;
		readonly Guid? waiter;
		readonly int? percent;
		readonly Guid? newWaiter;

		[NotNull]
		public override string DisplayName => nameof(BrarovoServerRU.EventType_deletedPrintedItems).GetLocalName();

		public Guid? Employee => employee;

		public bool? OperationWithWriteoff => operationWithWriteoff;

		public int? RowCount => rowCount;

		public string Reason => reason;

		public string Comment => comment;

		public int? OrderNum => orderNum;

		public decimal? Sum => sum;

		public Guid? Waiter => waiter;

		public int? Percent => percent;

		public Guid? NewWaiter => newWaiter;

		/// <summary>
		/// Reads employee and the write-off flag before the fields it shares with DeletedNewItems.
		/// Because every field is independent, this order does not change the result.
		/// </summary>
		public DeletedPrintedItems(Brarovo.Data.UserEvent userEvent) : base(userEvent)
		{
			employee = userEvent.GetAttributeGuid("employee");
			operationWithWriteoff = userEvent.GetAttributeBoolean("operationWithWriteoff");
			rowCount = userEvent.GetAttributeInt("rowCount");
			reason = userEvent.GetAttributeString("reason");
			comment = userEvent.GetAttributeString("comment");
			orderNum = userEvent.GetAttributeInt("orderNum");
			sum = userEvent.GetAttributeDecimal("sum");
			waiter = userEvent.GetAttributeGuid("waiter");
			percent = userEvent.GetAttributeInt("percent");
			newWaiter = userEvent.GetAttributeGuid("newWaiter");
		}

		private DeletedPrintedItems()
		{
		}
	}
}

/*
 * Exposes item-sale and pay-in/pay-out server events to report templates, selected by cash session
 * or by date range, and wraps each event in a template-facing object built with this provider's
 * WrapContext. Each query resolves the events manager from the DI container at call time and
 * returns a lazy projection, so the wrappers are created only when the caller enumerates the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Reports.CashServerEntityRazorWrappers;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.PrintTemplates.Reports.TemplateModels;

namespace Brarovo.CashServer.Reports.EventRazorWrappers
{
	/// <summary>
	/// Провайдер событий.
	/// </summary>
	[SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
	internal sealed class EventsProvider : IEventsProvider
	{
		/// <summary>
		/// Resolved on every access instead of being cached, so each query uses whatever the
		/// container currently returns.
		/// </summary>
		private static IEventsManager EventsManager
		{
			get { return DiHelper.Container.Resolve<IEventsManager>(); }
		}

		private readonly WrapContext context;

		internal EventsProvider(WrapContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			this.context = context;
		}

		public IEnumerable<IItemSaleEvent> GetItemSaleEventsBySession(ICafeSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			// An ICafeSession implementation that is not a CafeSession makes this cast throw
			// InvalidCastException.
			var sessionId = ((CafeSession) session).Id;
			var itemSaleEvents = EventsManager.SelectServerEvents<Data.ItemSaleEvent>(evt => evt.SessionId == sessionId);
			return itemSaleEvents.Select(evt => new Reports.EventRazorWrappers.ItemSaleEvent(context, evt));
		}

		public IEnumerable<IItemSaleEvent> GetItemSaleEventsByPeriod(DateTime begin, DateTime end)
		{
			// Both bounds are inclusive, so an event dated exactly at begin or at end is returned.
			var itemSaleEvents = EventsManager.SelectServerEvents<Data.ItemSaleEvent>(evt => evt.Date >= begin && evt.Date <= end);
			return itemSaleEvents.Select(evt => new Reports.EventRazorWrappers.ItemSaleEvent(context, evt));
		}

		public IEnumerable<IPayInOutEvent> GetPayInOutEventsBySession(ICafeSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			var sessionId = ((CafeSession) session).Id;
			var payInOutEvents = EventsManager.SelectServerEvents<Data.PayInOutEvent>(evt => evt.SessionId == sessionId);
			// Events without a PayInOutType are dropped here, while GetAllPayInOutEventsBySession
			// keeps them.
			return payInOutEvents.Where(evt => evt.PayInOutType != null)
				.Select(evt => new Reports.EventRazorWrappers.PayInOutEvent(evt, context.RmsEntityWrapContext));
		}

		public IEnumerable<IPayInOutEvent> GetAllPayInOutEventsBySession(ICafeSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			var sessionId = ((CafeSession)session).Id;
			var payInOutEvents = EventsManager.SelectServerEvents<Data.PayInOutEvent>(evt => evt.SessionId == sessionId);
			return payInOutEvents.Select(evt => new Reports.EventRazorWrappers.PayInOutEvent(evt, context.RmsEntityWrapContext));
		}
	}
}

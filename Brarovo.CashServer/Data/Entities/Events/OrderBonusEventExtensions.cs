/*
 * Converts a server-side OrderBonusEvent into the Brarovo.Data form and attaches the order's
 * payment event. That event is looked up by the order's Id through the events manager, which is
 * resolved from the DI container on every access, and is converted too. The id, date, bonus,
 * cancelled flag, card and type are copied across.
 */
using System;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.DependencyInjection;

namespace Brarovo.CashServer.Data.Entities.Events
{
	public static class OrderBonusEventExtensions
	{
		private static IEventsManager EventsManager
		{
			get
			{
				return DiHelper.Container.Resolve<IEventsManager>();
			}
		}

		public static Brarovo.Data.OrderBonusEvent ConvertTo(this Brarovo.CashServer.Data.OrderBonusEvent orderBonusEvent, IBaseOrder order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			var payEvt = EventsManager.GetEvent(order.Id);
			return new Brarovo.Data.OrderBonusEvent(orderBonusEvent.id, null, orderBonusEvent.date,
				payEvt.ConvertTo(), orderBonusEvent.bonus, orderBonusEvent.cancelled, orderBonusEvent.card)
				{
					Type = orderBonusEvent.type
				};
		}
	}
}

/*
 * Builds one-line text dumps of payment and item-sale events for log messages. Each method returns
 * a fragment with a trailing separator or a "is NULL" marker instead of throwing on null input.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.Events.Server
{
	/// <summary>
	/// Вспомогательный класс для логирования событий
	/// </summary>
	public static class EntityLogHelper
	{
		/// <summary>
		/// Writes Id, OrderId, OpenTime, OrderNum and SessionId in braces, ending in ", " so
		/// further fragments can be appended.
		/// </summary>
		public static string CollectOrderPaymentLogData(OrderPaymentEvent orderPaymentEvent)
		{
			var logData = new StringBuilder();
			if (orderPaymentEvent != null)
			{
				logData.Append("OrderPaymentEvent { ");
				logData.Append(string.Format("Id : {0}, ", orderPaymentEvent.Id));
				logData.Append(string.Format("OrderId : {0}, ", orderPaymentEvent.OrderId));
				logData.Append(string.Format("OpenTime : {0}, ", orderPaymentEvent.OpenTime));
				logData.Append(string.Format("OrderNum : {0}, ", orderPaymentEvent.OrderNum));
				logData.Append(string.Format("SessionId : {0} ", orderPaymentEvent.SessionId));
				logData.Append("}, ");
			}
			else
			{
				logData.Append("OrderPaymentEvent is NULL, ");
			}
			return logData.ToString();
		}

		/// <summary>
		/// Writes a count and then one brace block per event; a null sequence gives "ItemSaleEvents
		/// is NULL".
		/// </summary>
		public static string CollectItemSaleEventsLogData(IEnumerable<ItemSaleEvent> itemSaleEvents)
		{
			var logData = new StringBuilder();
			if (itemSaleEvents != null)
			{
				logData.Append("ItemSaleEvents { ");
				// Count() enumerates the sequence once, and the foreach below enumerates it a
				// second time.
				logData.Append(string.Format("count : {0}, ", itemSaleEvents.Count()));
				logData.Append("items : [ ");
				foreach (var itemSaleEvent in itemSaleEvents)
				{
					logData.Append("{ ");
					logData.Append(string.Format("Id : {0}, ", itemSaleEvent.Id));
					logData.Append(string.Format("SessionId : {0}, ", itemSaleEvent.SessionId));
					logData.Append(string.Format("OrderId : {0}, ", itemSaleEvent.OrderId));
					// Without a dish only the "DishNum : NULL" marker is written, and no name.
					if (itemSaleEvent.Dish != null)
					{
						logData.Append("DishNum : " + itemSaleEvent.Dish.Num + ", ");
						logData.Append("DishName : " + itemSaleEvent.Dish.Name);
					}
					else
					{
						logData.Append("DishNum : NULL");
					}
					logData.Append(" }");
				}
				logData.Append(" ]");
			}
			else
			{
				logData.Append("ItemSaleEvents is NULL");
			}
			return logData.ToString();
		}
	}
}

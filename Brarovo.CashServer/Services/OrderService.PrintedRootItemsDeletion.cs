/*
 * Implements order queries and the removal of already printed root items from an order for the
 * order service. DeletePrintedRootItems first lets notification handlers veto the removal. It then
 * deletes each item while recording every entry with its size and print time. Next it runs one or
 * two deletion passes through DeletePrintedItemsAndFireEvent, which charges the deletion method
 * and raises the deleted-printed-items event. When the method does not write products off, the
 * entries go back to the stop list and product stocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Предоставляет операции с существующими и не удалёнными заказами.
	/// </summary>
	internal sealed partial class OrderService : ServiceBase, IOrderService
	{
		/// <summary>
		/// Получает определения всех не удалённых заказов.
		/// Включая закрытые заказы и заказы без гостевого чека,
		/// исключая удалённые заказы и заказы со статусом "Заказ удалён до оплаты".
		/// </summary>
		public IReadOnlyCollection<IBaseOrderEntity> GetAllNotDeletedOrders()
		{
			return GetAllNotDeletedOrders<IBaseOrderEntity>();
		}

		/// <summary>
		/// Получает список не удалённых заказов указанного типа.
		/// </summary>
		/// <typeparam name="T">Тип заказов.</typeparam>
		public IReadOnlyCollection<T> GetAllNotDeletedOrders<T>() where T : class, IBaseOrderEntity
		{
			// Only status DELETED is filtered out here, so every other status, closed ones
			// included, is returned.
			return Services.FrontEntities.GetAll<T>(order => order.Status != OrderStatus.DELETED);
		}

		/// <summary>
		/// Получает все занятые сейчас столики.
		/// </summary>
		public IReadOnlyCollection<ITable> GetAllOccupiedTables()
		{
			// Delivery orders and orders without a waiter are skipped; Distinct collapses a table
			// shared by several open orders into one result.
			return Services.FrontEntities.GetAll<IBaseOrderEntity>(order => order.Status.IsOpenStatus() &&
			                                                                !(order is IDeliveryOrder) &&
			                                                                order.Waiter != null).SelectMany(p => p.Tables).Distinct().ToList();
		}

		/// <summary>
		/// Получает отрицательные количества блюд в позициях заказа.
		/// </summary>
		public IReadOnlyList<Triplet<IProduct, IProductSize, decimal>> GetNegativeProductsAmount(IReadOnlyCollection<IRootOrderItemBuilder> items)
		{
			// Grouping is by dish plus size, where non-cooking entries get a null size; two
			// entries of one dish and size with amounts 2 and 1 yield a single triplet with -3.
			if (items == null)
				throw new ArgumentNullException(nameof(items));

			// вычисляем общее количество обычных блюд и комбойтемов (с учетом размера) в списке товаров заказа
			return items.WithIncludedChildren()
			            .GroupBy(i => new Pair<IProduct, IProductSize>(i.Dish, (i as ICookingOrderItem)?.ProductSize))
			            .Select(g => new Triplet<IProduct, IProductSize, decimal>(g.Key.First, g.Key.Second, -g.Sum(i => i.Amount)))
			            .ToList();
		}

		/// <summary>
		/// Returns the root items the caller should remove from the builder; on a handler veto this
		/// is every passed item, and on a caught failure it is empty.
		/// </summary>
		public IReadOnlyCollection<IRootOrderItem> DeletePrintedRootItems(
			IBaseOrderBuilder orderBuilder,
			IEnumerable<IRootOrderItemBuilder> orderItems,
			IOrderDeletionMethod deletionMethod,
			IUser cashier,
			IAuthData authData,
			string cause,
			decimal penalty,
			Action<string> operationFailedCallback,
			string comment,
			ILockedObjectsToken token)
		{
			if (orderBuilder == null)
				throw new ArgumentNullException(nameof(orderBuilder));

			var errorBuilder = new StringBuilder();
			Log.Debug("Deleting printed root items");

			try
			{
				var unprocessedEntries = new List<(IDishOrderEntry entry, IProductSize size, DateTime printTime)>();
				var rootItemsToRemove = new List<IRootOrderItem>();
				var deletedComments = new List<Pair<IProductOrderItemComment, decimal>>();

				// Prices are taken before any item is deleted, so costs for the deleted entries
				// remain available for the later deletion passes.
				var orderPrices = Services.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);

				if (Services.ApiExtensions.Notifications.HasPartialOrderItemsRemovalTypeSelectedHandlers)
				{
					var handlerErrors = Services.ApiExtensions.Notifications
					                            .OnPartialOrderItemsRemovalTypeSelected(
						                            orderBuilder.Id,
						                            orderItems.Select(z => (z.Id, z.GetAmount()))
						                                      .ToList(),
						                            deletionMethod.RemovalType.Id);

					if (handlerErrors.Any())
					{
						var errorMessage = handlerErrors.Join(Environment.NewLine);
						Log.Error(
							$"Error occured on {nameof(DeletePrintedRootItems)} operation, " +
							$"{nameof(Services.ApiExtensions.Notifications.OnPartialOrderItemsRemovalTypeSelected)} " +
							$"for order #{orderBuilder.Number} ({orderBuilder.Id}): “{errorMessage}”.");

						operationFailedCallback?.Invoke(errorMessage);

						// On a veto nothing is deleted, yet all requested items are still returned
						// as the result.
						rootItemsToRemove.AddRange(orderItems);
						return rootItemsToRemove;
					}
				}

				// Each item is handled on its own, so a BrarovoException on one item is collected
				// in errorBuilder and the loop goes on with the rest.
				foreach (var rootOrderItem in orderItems)
				{
					try
					{
						// Entries and the live comment are captured before DeleteAndUnprocess
						// runs, so the deletion cannot affect what is recorded.
						var entries = rootOrderItem.WithIncludedChildren().ToList();

						var itemComment = rootOrderItem is ICookingOrderItemBuilder item && item.Comment != null && !item.Comment.Deleted ?
							Tuples.Pair(item.Comment, item.GetAmount()) : (Pair<IProductOrderItemComment, decimal>?) null;
						DeleteAndUnprocess(rootOrderItem, orderBuilder, deletionMethod, token);

						foreach (var entry in entries)
						{
							if (entry is ICookingOrderItem)
							{
								// PrintTime.Value requires every passed root item to have been
								// printed; a null print time throws and reaches the outer catch.
								unprocessedEntries.Add((entry, ((ICookingOrderItem) entry).ProductSize, rootOrderItem.PrintTime.Value));
							}
							else if ((entry as ICompoundItemComponent) != null)
							{
								// A compound component takes the size of its root item, which is
								// cast to ICookingOrderItem here.
								unprocessedEntries.Add((entry, ((ICookingOrderItem) rootOrderItem).ProductSize, rootOrderItem.PrintTime.Value));
							}
							else
							{
								unprocessedEntries.Add((entry, null, rootOrderItem.PrintTime.Value));
							}
						}

						rootItemsToRemove.Add(rootOrderItem);

						if (itemComment != null)
							deletedComments.Add(itemComment.Value);
					}
					catch (BrarovoException e)
					{
						// A failed item is not added to rootItemsToRemove and contributes no
						// entries or comment.
						errorBuilder.AppendLine(e.Message);
					}
				}

				if (unprocessedEntries.Count > 0)
				{
					if (deletionMethod.ShouldWriteoff)
					{
						// Service dishes are deleted with the first removal type that is valid for
						// returning products without writeoff. If no such type exists, they fall
						// back to the caller's deletion method.
						var noWriteoffRemovalType = Services.ServerEntities.GetAllNotDeleted<IRemovalType>().FirstOrDefault(
							removalType => removalType.IsValidForReturnProducts(false));
						var removalMethod = noWriteoffRemovalType != null ?
							ServiceFactory.Instance.Orders.CreateNowriteoffDeletionMethod(noWriteoffRemovalType, comment) : deletionMethod;


						var serviceEntries = unprocessedEntries
							.Where(tuple => tuple.entry.Dish.IsService)
							.ToList();
						// deletedComments is passed to both passes, so each non-empty pass adds
						// the comments to its event.
						DeletePrintedItemsAndFireEvent(orderBuilder, removalMethod, cashier, authData, cause, penalty, comment, serviceEntries, orderPrices, deletedComments);

						var otherEntries = unprocessedEntries
							.Where(tuple => !tuple.entry.Dish.IsService)
							.ToList();
						DeletePrintedItemsAndFireEvent(orderBuilder, deletionMethod, cashier, authData, cause, penalty, comment, otherEntries, orderPrices, deletedComments);
					}
					else
					{
						DeletePrintedItemsAndFireEvent(orderBuilder, deletionMethod, cashier, authData, cause, penalty, comment, unprocessedEntries, orderPrices, deletedComments);
					}
				}

				if (operationFailedCallback != null && errorBuilder.Length > 0)
				{
					operationFailedCallback(errorBuilder.ToString());
				}

				// Without writeoff, products go back to the stop list as (dish, size, amount) and
				// to stocks keyed by print time.
				if (!deletionMethod.ShouldWriteoff)
				{
					var productsToStopList = unprocessedEntries.Select(entry => Tuples.Triplet(entry.entry.Dish, entry.size, entry.entry.Amount)).ToList();
					if (productsToStopList.Count > 0)
					{
						Services.StopList.ChangeProductsAmount(productsToStopList);
					}

					Services.ProductStocks.ReturnProducts(unprocessedEntries.Select(triplet => Tuples.Pair(triplet.entry, triplet.printTime)));
				}

				return rootItemsToRemove;
			}
			catch (Exception e)
			{
				Log.Error("Deleting printed root items completed with error", e);
				// With a callback, the failure is reported as "FAILED" and the method returns an
				// empty array; without one, the exception propagates.
				if (operationFailedCallback != null)
				{
					operationFailedCallback.Invoke("FAILED");
				}
				else
				{
					throw;
				}
			}

			return Array.Empty<IRootOrderItem>();
		}

		private void DeletePrintedItemsAndFireEvent(
			IBaseOrderBuilder orderBuilder,
			IOrderDeletionMethod deletionMethod,
			IUser cashier,
			IAuthData authData,
			string cause,
			decimal penalty,
			string comment,
			List<(IDishOrderEntry entry, IProductSize size, DateTime printTime)> unprocessedEntries,
			IOrderPrices orderPrices,
			List<Pair<IProductOrderItemComment, decimal>> deletedComments)
		{
			// An empty group, for example no service dishes, charges nothing and raises no event.
			if (!unprocessedEntries.Any())
			{
				return;
			}

			// The charged amount is the sum of the precomputed costs, and the cause text gets the
			// method name appended.
			deletionMethod.Delete(unprocessedEntries.Sum(e => orderPrices[e.entry].Cost), cashier, authData, cause + deletionMethod.Name);
			Log.Debug("Deleting printed root items successfully completed");

			var entryPairs = unprocessedEntries.Select(pair => Tuples.Pair(pair.entry, pair.size));
			var forEventAdapted = entryPairs.CastForEvents(orderPrices);
			var adapters = forEventAdapted.Concat(deletedComments.Select(pair => BaseOrderEntryForEvent.FromComment(pair.First.Comment, pair.Second))).ToList();

			// The event reports authData.User as the acting user, not the cashier argument.
			Services.FrontEvents.FireDeletedPrintedItems(orderBuilder, adapters, cause, deletionMethod, penalty, authData.User, comment);
		}
	}
}

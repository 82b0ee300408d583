/*
 * Holds part of the kitchen service's nested data classes: removing a delayed order from stored
 * delayed data, two small immutable structs, and KitchenOrderLinks, an in-memory index over base
 * orders and their kitchen orders. KitchenOrderLinks is filled from the base orders and kitchen
 * orders passed to its constructor. It maps each separate kitchen item, by its base order item id,
 * both to the item and to its owning kitchen order, and its kitchen-order Add and Remove keep
 * these maps in step. Moved-item statuses go into one KitchenItemsMoveData singleton obtained at
 * construction, which is saved after pushes, pops or clears that changed it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services.Kitchen
{
	#region KitchenService class

    /// <summary>
  	/// Сервис для взаимодействия с кухонными приложениями.
  	/// </summary>
    internal sealed partial class KitchenService : RemoteServiceBase, IKitchenService, IInitable, IDisposable, IExternalIpcService, IIpcService, IRemoteKitchenService, IHostedRemoteService
    {
     	#region MainCashKitchenService class

        private sealed partial class MainCashKitchenService : IKitchenServiceInstance, IDisposable
        {
            #region KitchenData class

            private sealed partial class KitchenData
            {
                #region DelayedData class

                private sealed partial class DelayedData
                {
                    #region NonProcessedOrders class

                    /// <summary>
                    /// Вспомогательный класс для обработки отсутствующих KitchenOrders (обновление статуса пришедит позже после окончания публикации).
                    /// </summary>
                    private sealed partial class NonProcessedOrders
                    {
                        /// <summary>
                        /// Удаление из списка KitchenDelayedData заказа с детерминированным Id.
                        /// </summary>
                        /// <param name="orderId">Детерминированный Id заказа.</param>
                        internal void RemoveOrder(Guid orderId)
                        {
                            // Drops the delayed status for the order, removes every stored entry
                            // with that order id, and then persists the data; Save runs even when
                            // no entry matched.
                            orderIdToDelayedStatus.Remove(orderId);
                            data.Orders.RemoveAll(order => order.OrderId == orderId);
                            data.Save();
                        }
                    }

                    #endregion
                }

                #endregion

                #region KitchenOrderItemWithOrders struct

                /// <summary>
                /// Pairs a kitchen item with its kitchen order and base order, plus the item's
                /// previous processing status and an amount. Item and kitchen order must be
                /// non-null; the base order may be null.
                /// </summary>
                private struct KitchenOrderItemWithOrders
                {
                    public readonly KitchenOrderItemBuilder Item;
                    public readonly KitchenOrderBuilder KitchenOrder;
                    public readonly IBaseOrderEntity BaseOrder;

                    public readonly ProductProcessingStatus OldStatus;

                    public readonly decimal AmountForChange;

                    public KitchenOrderItemWithOrders(KitchenOrderItemBuilder item, KitchenOrderBuilder kitchenOrder, IBaseOrderEntity baseOrder, ProductProcessingStatus oldStatus, decimal amountForChange)
                    {
                        if (item == null)
                        {
                            throw new ArgumentNullException("item");
                        }
                        if (kitchenOrder == null)
                        {
                            throw new ArgumentNullException("kitchenOrder");
                        }
                        Item = item;
                        KitchenOrder = kitchenOrder;
                        BaseOrder = baseOrder;
                        OldStatus = oldStatus;
                        AmountForChange = amountForChange;
                    }
                }

                #endregion

                #region ModifierCookingInfo struct

                /// <summary>
                /// Pairs a modifier with a serve group number and a flag for whether it is shared
                /// by two components; only the modifier is checked for null.
                /// </summary>
                private struct ModifierCookingInfo
                {
                    public readonly IKitchenOrderModifierItem Modifier;
                    public readonly int ServeGroupNumber;
                    public readonly bool IsCommonForTwoComponents;

                    public ModifierCookingInfo(IKitchenOrderModifierItem modifier, int serveGroupNumber, bool isCommonForTwoComponents)
                    {
                        if (modifier == null)
                        {
                            throw new ArgumentNullException("modifier");
                        }
                        Modifier = modifier;
                        ServeGroupNumber = serveGroupNumber;
                        IsCommonForTwoComponents = isCommonForTwoComponents;
                    }
                }

                #endregion

                #region KitchenOrderLinks class

                /// <summary>
                /// Index that links base orders, kitchen orders and kitchen items by base-side ids,
                /// and gives access to the persisted data about items being moved between orders.
                /// </summary>
                private sealed class KitchenOrderLinks
                {
                    private readonly IFrontEntitiesManager frontEntitiesManager;
                    /// <summary>
                    /// Keyed by BaseOrderId, so each base order has at most one kitchen order here.
                    /// </summary>
                    private readonly IDictionary<Guid, KitchenOrderBuilder> baseOrderIdToKitchenOrder;
                    private readonly IDictionary<Guid, IBaseOrderEntity> baseOrderIdToBaseOrder;
                    /// <summary>
                    /// Both item maps are keyed by BaseOrderItemId and always get and lose their
                    /// entries together in Add and Remove for kitchen orders.
                    /// </summary>
                    private readonly IDictionary<Guid, KitchenOrderItemBuilder> baseOrderItemIdToKitchenOrderItem;
                    private readonly IDictionary<Guid, KitchenOrderBuilder> baseOrderItemIdToKitchenOrder;
                    private readonly KitchenItemsMoveData itemsMoveData;

                    internal KitchenOrderLinks(
                        IFrontEntitiesManager frontEntitiesManager,
                        IEnumerable<IBaseOrderEntity> baseOrders,
                        IEnumerable<KitchenOrderBuilder> kitchenOrders)
                    {
                        this.frontEntitiesManager = frontEntitiesManager;
                        // ToDictionary throws if two base orders share an Id.
                        baseOrderIdToBaseOrder = baseOrders.ToDictionary(bo => bo.Id);
                        baseOrderIdToKitchenOrder = new Dictionary<Guid, KitchenOrderBuilder>();
                        baseOrderItemIdToKitchenOrderItem = new Dictionary<Guid, KitchenOrderItemBuilder>();
                        baseOrderItemIdToKitchenOrder = new Dictionary<Guid, KitchenOrderBuilder>();
                        // Taken once, so Clear, PushMovingItems and PopMovingItemsStatuses all
                        // change and save the same instance.
                        itemsMoveData = GetOrCreateKitchenItemsMoveData();
                        foreach (KitchenOrderBuilder kitchenOrder in kitchenOrders)
                        {
                            // Throws if two kitchen orders share a BaseOrderId or if any item id
                            // repeats across them.
                            Add(kitchenOrder);
                        }
                    }

                    /// <summary>
                    /// Returns the live value collection, which changes as kitchen orders are added
                    /// or removed.
                    /// </summary>
                    internal ICollection<KitchenOrderBuilder> KitchenOrders
                    {
                        get { return baseOrderIdToKitchenOrder.Values; }
                    }

                    /// <summary>
                    /// Empties all four maps; the move data is saved only when its Clear returns
                    /// true.
                    /// </summary>
                    internal void Clear()
                    {
                        baseOrderIdToKitchenOrder.Clear();
                        baseOrderIdToBaseOrder.Clear();
                        baseOrderItemIdToKitchenOrderItem.Clear();
                        baseOrderItemIdToKitchenOrder.Clear();
                        if (itemsMoveData.Clear())
                        {
                            itemsMoveData.Save();
                        }
                    }

                    internal IBaseOrderEntity TryGetBaseOrderById(Guid id)
                    {
                        IBaseOrderEntity result;
                        if (baseOrderIdToBaseOrder.TryGetValue(id, out result))
                        {
                            return result;
                        }
                        return null;
                    }

                    internal bool ContainsBaseOrder(Guid id)
                    {
                        return baseOrderIdToBaseOrder.ContainsKey(id);
                    }

                    /// <summary>
                    /// Throws if a base order with this Id is already present; use Replace to
                    /// overwrite.
                    /// </summary>
                    internal void Add(IBaseOrderEntity baseOrder)
                    {
                        baseOrderIdToBaseOrder.Add(baseOrder.Id, baseOrder);
                    }

                    internal void Remove(IBaseOrderEntity baseOrder)
                    {
                        baseOrderIdToBaseOrder.Remove(baseOrder.Id);
                    }

                    internal void Replace(IBaseOrderEntity baseOrder)
                    {
                        // Overwrites an existing entry or adds a new one, so it never throws on a
                        // duplicate Id.
                        baseOrderIdToBaseOrder[baseOrder.Id] = baseOrder;
                    }

                    internal void Add(KitchenOrderBuilder kitchenOrder)
                    {
                        baseOrderIdToKitchenOrder.Add(kitchenOrder.BaseOrderId, kitchenOrder);
                        // Only the items yielded by GetSeparateItemsFrom are indexed, and Remove
                        // walks the same sequence to undo them.
                        foreach (KitchenOrderItemBuilder item in GetSeparateItemsFrom(kitchenOrder))
                        {
                            baseOrderItemIdToKitchenOrderItem.Add(item.BaseOrderItemId, item);
                            baseOrderItemIdToKitchenOrder.Add(item.BaseOrderItemId, kitchenOrder);
                        }
                    }

                    /// <summary>
                    /// Leaves the base order map untouched; base orders are removed separately.
                    /// </summary>
                    internal void Remove(KitchenOrderBuilder kitchenOrder)
                    {
                        baseOrderIdToKitchenOrder.Remove(kitchenOrder.BaseOrderId);
                        foreach (KitchenOrderItemBuilder item in GetSeparateItemsFrom(kitchenOrder))
                        {
                            baseOrderItemIdToKitchenOrderItem.Remove(item.BaseOrderItemId);
                            baseOrderItemIdToKitchenOrder.Remove(item.BaseOrderItemId);
                        }
                    }

                    internal KitchenOrderItemBuilder GetOrderItemById(Guid id)
                    {
                        KitchenOrderItemBuilder result;
                        // Returns null for an unknown id, whereas GetKitchenOrderByItemId uses the
                        // indexer and throws KeyNotFoundException.
                        if (baseOrderItemIdToKitchenOrderItem.TryGetValue(id, out result))
                        {
                            return result;
                        }
                        return null;
                    }

                    internal KitchenOrderBuilder GetKitchenOrderByItemId(Guid id)
                    {
                        return baseOrderItemIdToKitchenOrder[id];
                    }

                    internal KitchenOrderBuilder TryGetKitchenOrderByBaseOrderId(Guid id)
                    {
                        // Goes through GetOrDefault rather than the throwing indexer used by
                        // GetKitchenOrderByBaseOrderId.
                        return baseOrderIdToKitchenOrder.GetOrDefault(id);
                    }

                    internal KitchenOrderBuilder GetKitchenOrderByBaseOrderId(Guid id)
                    {
                        return baseOrderIdToKitchenOrder[id];
                    }

                    internal Dictionary<KitchenOrderBuilder, IReadOnlyCollection<KitchenOrderCookingItemBuilder>> GetProductsMoveData(
                        IBaseOrder baseOrder,
                        Func<ICookingOrderItem, bool> isKitchenCooking)
                    {
                        // Takes the base order's cooking items accepted by isKitchenCooking, keeps
                        // only those whose id is in the item map, and casts them; the cast throws
                        // if a found item is not a KitchenOrderCookingItemBuilder.
                        var products = (from item in from item in baseOrder.Items.OfType<ICookingOrderItem>().Where(isKitchenCooking)
                                        select baseOrderItemIdToKitchenOrderItem.TryGetValue(item.Id)
                                        where item.HasValue select item.Value).Cast<KitchenOrderCookingItemBuilder>().ToList();
                        // For each product it finds the owning kitchen order, removes duplicates,
                        // skips the kitchen order of this base order itself, and maps each
                        // remaining kitchen order to the products also found in its Items. For
                        // example, base order A has indexed items x and y, x sits in the kitchen
                        // order of base order B and y in A's, so the result is {B's kitchen order:
                        // [x]}.
                        Dictionary<KitchenOrderBuilder, IReadOnlyCollection<KitchenOrderCookingItemBuilder>> koIdToProducts =
                            (from item in products
                             select baseOrderItemIdToKitchenOrder.TryGetValue(item.BaseOrderItemId)
                             into item where item.HasValue select item.Value).Distinct().Where(
                                 order => order.BaseOrderId != baseOrder.Id).ToDictionary(ko => ko,
                                     ko => (IReadOnlyCollection<KitchenOrderCookingItemBuilder>)products.Intersect(ko.Items).ToList());
                        // An empty result is returned as null, so callers test for null rather
                        // than for zero entries.
                        return (koIdToProducts.Count == 0) ? null : koIdToProducts;
                    }

                    private KitchenItemsMoveData GetOrCreateKitchenItemsMoveData()
                    {
                        // When the manager has no stored singleton, a new instance is used; it is
                        // first persisted by a later Save.
                        return frontEntitiesManager.TryGetSingleton<KitchenItemsMoveData>() ?? new KitchenItemsMoveData();
                    }

                    internal void PushMovingItems(ICollection<KitchenOrderItemBuilder> movingItems)
                    {
                        // Returning early skips a needless save.
                        if (movingItems.Count == 0)
                            return;

                        // Records each item's processing data under its base order item id.
                        movingItems.ForEach(item => itemsMoveData.Push(item.BaseOrderItemId, new KitchenItemProcessingData(item)));

                        itemsMoveData.Save();
                    }

                    internal IDictionary<Guid, KitchenItemProcessingData> PopMovingItemsStatuses(IEnumerable<Guid> itemsIds)
                    {
                        // Pops a status for each requested id and keeps only non-null results. If
                        // the same id appears twice and both pops return a status, ToDictionary
                        // throws.
                        var result = itemsIds
                            .Select(itemId => new
                            {
                                Id = itemId,
                                Status = itemsMoveData.Pop(itemId)
                            })
                            .Where(resultItem => resultItem.Status != null)
                            .ToDictionary(resultItem => resultItem.Id, resultItem => resultItem.Status);

                        // Saves only when at least one status was popped.
                        if (result.Count > 0)
                        {
                            itemsMoveData.Save();
                        }

                        return result;
                    }					
                }

                #endregion
            }

            #endregion
        }

        #endregion
    }

    #endregion
}

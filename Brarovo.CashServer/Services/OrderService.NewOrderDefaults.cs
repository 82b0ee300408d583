/*
 * Creates new order builders with routine-specific defaults, clones orders under fresh guest ids,
 * looks up default tables and order types, and bills orders after a stop-list check. A new order
 * starts in TryGetNewOrderInternal, which picks the fast-food or table-service builder and then
 * copies the chosen section's default price category onto it. Default lookups chain from the
 * configured group's default table to its section and then to order types. Billing requires a NEW
 * order, checks the stop list first, bills, and only afterwards changes product amounts. After a
 * split, the card authorization of the source order is carried to each resulting order by blocking
 * on asynchronous calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Exceptions.Communication.Emarks;
using Brarovo.CashServer.Services.Exceptions.Emarks;
using Brarovo.CashServer.Services.Exceptions.Fiscalization;
using Brarovo.CashServer.Services.Exceptions.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Helpers.Fiscalisation;
using Brarovo.CashServer.Services.KitchenOrders;
using Brarovo.CashServer.Services.Monitoring;
using Brarovo.CashServer.Services.Rps.Notifications;
using Brarovo.CashServer.UpgradeTool.Core;
using Brarovo.Common;
using Brarovo.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Src;
using IxteMex.Localization;
using IxteMex.Api.Data.EInvoicing.IntegrationContext;
using Brarovo.CashServer.Services.Data.PriceList;

namespace Brarovo.CashServer.Services
{
    #region service: OrderService
    
    /// <summary>
    /// An implementation of IOrderService interface.
    /// </summary>
    internal sealed partial class OrderService : ServiceBase, IOrderService
    {
        /// <summary>
        /// Raises the global order-closed event with the builder and lock token. Any exception from
        /// a handler is logged and swallowed, so a failing subscriber cannot break the closing flow
        /// that called this.
        /// </summary>
        private void OnOrderClosed(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
        {
            try
            {
                IxteMex.Common.Ui.MvcFramework.Events.OnOrderClosed(null, new ModelEventArgs<IBaseOrderBuilder, ILockedObjectsToken>(orderBuilder, token));
            }
            catch (Exception exception)
            {
                Log.Error("Exception has been thrown by event handler", exception);
            }
        }
        
        /// <summary>
        /// Returns null instead of a builder when the front connection fails, after switching the
        /// main cash to offline, so callers must handle null. The routine argument, when given,
        /// overrides the configured routine.
        /// </summary>
        private IBaseOrderBuilder TryGetNewOrderInternal(IUser user, TablesList tables, IOrderType orderType,
            CashServerRoutine? routine = null, Guid? parentOrderId = null)
        {
            IBaseOrderBuilder builder;
            // Captured before any work, so the offline switch records when the failed attempt
            // began.
            var timeStamp = TimeStamp.Now();
            try
            {
                var routineToUse = routine ?? Services.Config.Routine;
                switch (routineToUse)
                {
                    case CashServerRoutine.FastFood:
                        builder = GetFastFoodOrder(user, tables, orderType, parentOrderId);
                        break;
                    case CashServerRoutine.TableService:
                        builder = GetTableServiceOrder(user, tables, orderType, parentOrderId);
                        break;
                    default:
                        throw new UnsupportedEnumValueException<CashServerRoutine>("Routine", Services.Config.Routine);
                }

                // Runs after either builder, so the price category always follows the section that
                // builder chose.
                builder.DefaultPriceCategory = builder.RestaurantSection.DefaultPriceCategory;
            }
            catch (FrontConnectionException)
            {
                Services.MainCash.SwitchToOffline(timeStamp);
                return null;
            }
            return builder;
        }

        /// <summary>
        /// Fast-food orders take their section from the configured default table rather than from
        /// the passed tables, start with one guest, and are owned by the local terminal.
        /// GetDefaultTable throws if no default table is configured.
        /// </summary>
        private IBaseOrderBuilder GetFastFoodOrder(IUser user, TablesList tables, IOrderType orderType,
            Guid? parentOrderId = null)
        {
            var builder = new CommonOrderBuilder(Guid.NewGuid())
                          {
                              Status = OrderStatus.NEW,
                              Number = Services.MainCashInfo.GetNextOrderNumber(),
                              OpenTime = DateTime.Now,
                              Waiter = user,
                              InitialGuestsAmount = 1,
                              RestaurantSection = GetDefaultTable().GetSection(),
                              Tables = tables,
                              OrderType = orderType,
                              OwnerTerminalId = Services.LocalDevices.LocalTerminal.Id,
                              Discounts = Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.DiscountsContainer.CreateInstance(),
                              ParentOrderId = parentOrderId
                          };
            return builder;
        }

        /// <summary>
        /// Table-service orders take their section from the first passed table and record the
        /// waiter's free slot, which is -1 when there is no user. Unlike fast-food orders, no
        /// initial guest count or owner terminal is set here.
        /// </summary>
        private IBaseOrderBuilder GetTableServiceOrder(IUser user, TablesList tables, IOrderType orderType,
            Guid? parentOrderId = null)
        {
            var positionInWaiterOrders = user != null ? GetFreeWaiterPosition(user) : -1;
            var builder = new CommonOrderBuilder(Guid.NewGuid())
                          {
                              Status = OrderStatus.NEW,
                              Number = Services.MainCashInfo.GetNextOrderNumber(),
                              OpenTime = DateTime.Now,
                              Waiter = user,
                              RestaurantSection = tables.First.GetSection(),
                              Tables = tables,
                              OrderType = orderType,
                              Discounts = Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.DiscountsContainer.CreateInstance(),
                              PositionInWaiterOrders = positionInWaiterOrders,
                              LastChangeTimeByWaiter = DateTime.Now,
                              ParentOrderId = parentOrderId
                          };
            return builder;
        }

        /// <summary>
        /// Applies the card authorization handling of the source order to every order produced by a
        /// split, one destination at a time.
        /// </summary>
        private static void ProcessBraratroCard51LogicAfterOrderWasSplitted(IBaseOrder sourceOrder, IEnumerable<IBaseOrderBuilder> orders)
        {
            orders.ForEach(x => CopyBraratroCardAuthorization(sourceOrder, x));
        }

        /// <summary>
        /// Refreshes the destination's card discounts synchronously and, when the source carries
        /// authorization data, re-authorizes the destination with it. Nothing happens when the card
        /// service is unavailable. A null result from Authorize clears the destination's
        /// authorization data; otherwise discounts are refreshed again only while the destination
        /// is still NEW.
        /// </summary>
        private static void CopyBraratroCardAuthorization(IBaseOrder source, IBaseOrderBuilder destination)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (destination == null) throw new ArgumentNullException("destination");
            if (!Services.BraratroCard51.IsAvailable) return;

            if (source.BraratroCard51Info.AuthorizationData == null)
            {
                // Without source authorization only the discount refresh is needed.
                Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(destination).Wait();
                return;
            }
            // Call before Authorization, because If discounts are whole card, call Finish and disable payment
            Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(destination).Wait();
            var authorizationDataDto = Services.BraratroCard51.Authorize(source.BraratroCard51Info.AuthorizationData, destination, true).Result;
            if (authorizationDataDto == null)
            {
                destination.BraratroCard51Info.AuthorizationData = null;
                return;
            }

            if (destination.Status == OrderStatus.NEW)
                Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(destination).Wait();
        }

        /// <summary>
        /// Lazily yields a new product item for each free modifier whose cooking place type is in
        /// the given collection, and the filter runs only when the result is enumerated. The
        /// modifier supplies dish, amount, pricing, tax and event ids, while waiter, course and the
        /// cooking and serving times come from its main item, so the new item stays aligned with
        /// the dish it modified. CopiedFromItemId keeps the link back to the modifier.
        /// </summary>
        private static IEnumerable<ProductOrderItemBuilder> GetFreeModifiersByCookingPlaceTypes(ICollection<ICookingPlaceType> cookingPlaceTypes, IEnumerable<Pair<ICookingOrderItem, IChoiceBindingEntry>> freeModifiers)
        {
            foreach (var pair in freeModifiers.Where(p => cookingPlaceTypes.Contains(p.Second.GetCookingPlaceType())))
            {
                var mainItem = pair.First;
                var modifier = pair.Second;
                yield return new ProductOrderItemBuilder(Guid.NewGuid(), modifier.Dish, false, false, Array.Empty<IContainer>().AsReadOnly(), null)
                {
                    Amount = modifier.Amount,
                    CookingPlaceType = modifier.GetCookingPlaceType(),
                    CookingPlace = modifier.GetCookingPlace(),
                    Waiter = mainItem.Waiter,
                    Course = mainItem.Course,
                    FastCode = mainItem.FastCode,
                    ServedOrUnservedByUser = mainItem.ServedOrUnservedByUser,
                    CookingStartedByWaiter = mainItem.CookingStartedByWaiter,
                    CookingStartTime = mainItem.CookingStartTime,
                    CookingFinishTime = mainItem.CookingFinishTime,
                    CookingRequiredTime = mainItem.CookingRequiredTime,
                    PrintTime = mainItem.PrintTime,
                    ServeTime = mainItem.ServeTime,
                    ItemSaleEventId = modifier.ItemSaleEventId,
                    ItemCookingEventId = modifier.ItemCookingEventId,
                    CopiedFromItemId = modifier.Id,
                    ReleasedProductId = modifier.ReleasedProductId,
                    FixedPrice = modifier.FixedPrice,
                    FixedVat = modifier.FixedVat,
                    FixedIncludeNdsInDishPrice = modifier.FixedIncludeNdsInDishPrice,
                    FixedLocalTaxes = modifier.FixedLocalTaxes,
                    Category = modifier.Category,
                };
            }
        }

        /// <summary>
        /// Clones the order under a new id and gives every guest a fresh id, rewriting guest
        /// references in items, combos, VAT invoice parameters, payments and donations. For
        /// example, guests A and B become A2 and B2, and an item of A then points to A2. Items,
        /// combos and invoice parameters are remapped through the indexer, so a reference to a
        /// guest not in Guests throws. Payments and donations with no guest or an unknown guest
        /// keep their id. The mapping is returned so callers can translate other old guest ids.
        /// </summary>
        public IBaseOrderBuilder CreateNewOrderBasedOn(IBaseOrderBuilder order, int newNumber, out Dictionary<Guid, Guid> oldGuestIdsToNewIds)
        {
            var newOrder = order.Clone(Guid.NewGuid());
            var guestIdMapping = newOrder.Guests.ToDictionary(guest => guest.Id, _ => Guid.NewGuid());
            newOrder.Guests.ForEach(guest => guest.SetNewId(guestIdMapping[guest.Id]));
            newOrder.Items.ForEach(item => item.GuestId = guestIdMapping[item.GuestId]);
            newOrder.Combos.ForEach(combo => combo.GuestId = guestIdMapping[combo.GuestId]);
            newOrder.DetailedVatInvoiceParameters = newOrder.DetailedVatInvoiceParameters?.ToDictionary(x => guestIdMapping[x.Key], x => x.Value);
            newOrder.Payments.Concat(newOrder.Donations).ForEach(payment =>
            {
                Guid newGuestId;
                if (payment.GuestId != null && guestIdMapping.TryGetValue(payment.GuestId.Value, out newGuestId))
                {
                    payment.SetNewGuestId(newGuestId);
                }
            });
            oldGuestIdsToNewIds = guestIdMapping;
            newOrder.Number = newNumber;
            return newOrder;
        }

        /// <summary>
        /// Performs initialization tasks.
        /// </summary>
        public bool Init()
        {
            // If cooking places cannot be set, initialization stops with false and none of the
            // later repair and cleanup steps run.
            if (!SetCookingPlaces()) return false;
            // The remaining steps run in this fixed order, and Init returns true whenever cooking
            // places were set.
            FixAppliedDiscountsForUpgradedOrders();
            FixVatForUpgradedOrders();
            ValidateExistingOrders();
            RollbackUnclosedLocalOrders();
            ResetVatInvoiceParametersForUnclosedOrders();
            ClearGuestDiscounts();
            return true;
        }

        /// <summary>
        /// Gets the default order type.
        /// </summary>
        /// <param name="table">The table that may be used in order to get a specific section with its specific default order type.</param>
        public IOrderType TryGetDefaultOrderType(ITable table = null)
        {
            // A null table falls back to the default table, which throws when none is configured.
            if (table == null)
                table = GetDefaultTable();

            var section = table.TryGetSection();
            // The section's own default type is used only when it exists and is not deleted.
            // Otherwise the first not-deleted Common type flagged as default is returned, or null
            // if there is none.
            if (section?.DefaultOrderType != null && !section.DefaultOrderType.Deleted)
                return section.DefaultOrderType;

            return
                ServiceBase.Services.ServerEntities.GetAllNotDeleted<IOrderType>()
                    .Where(
                        orderType =>
                            orderType.OrderServiceType == OrderServiceTypes.Common)
                    .FirstOrDefault(orderType => orderType.DefaultForServiceType);
        }

        /// <summary>
        /// Pickup orders need the DeliveryPickup type and courier orders the DeliveryByCourier
        /// type. Unlike TryGetDefaultOrderType there is no section lookup, and a missing default
        /// throws InvalidOperationException rather than returning null.
        /// </summary>
        public IOrderType GetDefaultDeliveryOrderType(bool isSelfService)
        {
            var neededServiceType = isSelfService ? OrderServiceTypes.DeliveryPickup : OrderServiceTypes.DeliveryByCourier;
            var result = ServiceBase.Services.ServerEntities
                    .GetAllNotDeleted<IOrderType>()
                    .Where(orderType => orderType.OrderServiceType == neededServiceType)
                    .FirstOrDefault(orderType => orderType.DefaultForServiceType);
            if (result != null)
                return result;
            const string message = "Cannot find order type for service type {0}.";
            throw new InvalidOperationException(string.Format(message, neededServiceType));
        }

        /// <summary>
        /// Gets the default cash server table.
        /// </summary>
        public ITable GetDefaultTable()
        {
            // Wraps TryGetDefaultTable so callers that need a table get a localized
            // BrarovoException instead of null.
            var defaultTable = TryGetDefaultTable();
            if (defaultTable == null)
            {
                throw new BrarovoException(IxteMex.Localization.Resources.CommonLocalResources.DefaultTableNotDefined);
            }
            return defaultTable;
        }

        private static ITable TryGetDefaultTable()
        {
            return Services.Config.Group.Current.DefaultTable;
        }

        /// <summary>
        /// Gets the section owning the default table.
        /// </summary>
        public IRestaurantSection TryGetFastFoodSection()
        {
            // Returns null instead of throwing when no default table is configured.
            var defaultTable = TryGetDefaultTable();
            return defaultTable == null ? null : defaultTable.TryGetSection();
        }
        
        /// <summary>
        /// Returns false without billing when the stop-list check rejects the order's not-printed
        /// items. Amounts gathered before billing are applied to the stop list only after Bill
        /// completes, only when printing and amount changes are requested, and only when there is
        /// something to change.
        /// </summary>
        public bool CheckStopListAndBillOrder(IBaseOrderBuilder orderBuilder, IUser currentUser, 
            IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner, ICashRegister cashRegister,
            IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes, bool needPrintAndChangeProductsAmount, ILockedObjectsToken token)
        {
            if (orderBuilder.Status != OrderStatus.NEW)
            {
                throw new InvalidOperationException(
                    $"Cannot bill order #{orderBuilder.Number} ({orderBuilder.Id}) in status {orderBuilder.Status}.");
            }
            // Only items not yet printed feed the stop-list amounts computed below.
            var positions = GetNotPrintedItems(orderBuilder);
            var productsToChangeAmounts = GetNegativeProductsAmount(positions.ToList());

            if (!CheckStopList(productsToChangeAmounts, permissionChecker)) return false;

            Bill(orderBuilder, currentUser, backgroundRunner, token, cashRegister, orderPrices, orderTaxes, appliedDiscounts, needPrintAndChangeProductsAmount);

            if (needPrintAndChangeProductsAmount && productsToChangeAmounts.Count > 0)
            {
                Services.StopList.ChangeProductsAmount(productsToChangeAmounts);
            }

            return true;
        }
    }

    #endregion
}

/*
 * Moves the user from a set of candidate orders into the payment or edit screen, and works out
 * which common order type a new or printed order should carry. TryToPayOrder and TryToOpenOrder
 * each pick one order, load its entity, pass it through the client-card check and then navigate;
 * only the payment path takes an entity lock. Order type lookup returns a Maybe with three
 * outcomes: a type, a Maybe holding null meaning "go on without a type", or Empty meaning "abort".
 * TryFillCommonOrderTypeIfRequired applies that result to a builder, and CheckAndPrint runs it
 * before its other checks and printing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;
using OrderTypeFillRequirements = Brarovo.CashServer.Services.Data.OrderTypeFillRequirements;

namespace IxteMex.Controllers
{
    internal partial class OrderOperationsController : OperationsController, IOrderOperationsController
    {
        /// <summary>
        /// Returns false only when a cafe session is closed and the user declines the prompt; a
        /// missing entity, a failed lock or a refused card check all return true without
        /// navigating.
        /// </summary>
        private static bool TryToPayOrder(IEnumerable<IOpenedOrderInfoModel> candidateOrders, bool checkClientCard, ILockedObjectsToken token)
        {
            if (Services.CafeSessions.IsAllCafeSessionsOpen)
            {
                // candidateOrders must not be empty because First is used. Descending sort on
                // bools puts true first, so the current user's orders come first, then orders of
                // the same waiter team, then the oldest by open time.
                var order = candidateOrders
                    .OrderByDescending(o => o.Waiter.IsCurrentUser)
                    .ThenByDescending(o => WaiterTeamHelper.IsSameWaiterTeam(CurrentUserWaiterTeam, o.Waiter.User))
                    .ThenBy(o => o.OpenTime)
                    .First();

                var orderEntity = Services.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
                if (orderEntity == null)
                    return true;

                // The lock is released when the using block ends, after the cash page has been
                // handed the locked objects.
                using (var orderLock = orderEntity.GetLock(token))
                {
                    if (!orderLock.IsSuccessLock)
                        return true;
                    if (!CheckClientCardBoundOrderEditPermissions(orderEntity, checkClientCard))
                        return true;
                    return ViewManager.TryNavigateToCashPageOrBackSafe(
                        orderLock.Target.Builder,
                        true,
                        true,
                        false,
                        orderLock.LockedObjects);
                }
            }

            // Reached when not every cafe session is open; answering yes sends the user to
            // additional operations instead of paying.
            if (MessageBox.ShowYesNo(OrderScreenLocalResources.CafeSessionClosedWarning, OrderScreenLocalResources.CafeSessionClosedTitle))
            {
                ViewManager.NavigateToAdditionalOperations();
                return true;
            }
            return false;
        }

        private void TryToOpenOrder(IReadOnlyCollection<IOpenedOrderInfoModel> candidateOrders, bool useCurrentUserOrder, bool checkClientCard, ILockedObjectsToken token)
        {
            // Only orders whose waiter-is-current-user flag equals useCurrentUserOrder are kept.
            // Ascending bool sorts put false first, so table orders come before fast-food ones and
            // untabbed orders before tabbed ones. State order is then set by the comparer, and
            // open time comes last.
            var order = candidateOrders
                .Where(o => o.Waiter.IsCurrentUser == useCurrentUserOrder)
                .OrderBy(o => o.IsFastFoodOrder)
                .ThenBy(o => o.TabName != null)
                .ThenBy(o => o.State, SectionSchemaTableServiceStateComparer.Instance)
                .ThenBy(o => o.OpenTime)
                .FirstOrDefault();
            if (order == null)
                return;
            
            var orderEntity = Services.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
            if (orderEntity == null)
                return;

            if (!CheckClientCardBoundOrderEditPermissions(orderEntity, checkClientCard))
                return;
            // The order select panel is shown whenever the unfiltered candidate list holds more
            // than one order. Edit permission is not re-checked here.
            TryNavigateToOrderEdit(orderEntity, candidateOrders.Count > 1, false, token);
        }

        /// <summary>
        /// Returns true with no prompts when entry cards are disabled or the order is not a table
        /// service order. For example, in Rms mode with a customer attached and a user without the
        /// permission, the user must re-enter that customer's card number in a popup.
        /// </summary>
        private static bool CheckClientCardBoundOrderEditPermissions(IBaseOrderEntity order, bool checkClientCard)
        {
            if (!ModelFactory.GroupSettings.EntryCardEnabled)
                return true;
            var commonOrder = order as ICommonOrder;
            if (commonOrder == null || !commonOrder.IsTableServiceOrder())
                return true;
            // In the two Braratro modes an attached customer counts as the card; in other modes the
            // order's card number does.
            var isClientCardAttached = ModelFactory.GroupSettings.EntryCardMode.In(EntryCardMode.Rms, EntryCardMode.BraratroCard5)
                ? order.CustomerIds.Any()
                : commonOrder.ClientCardNumber != null;
            // A null result from the permission prompt means access was refused, so an order with
            // no card cannot be opened.
            if (!isClientCardAttached &&
                MessageBox.ShowCheckPermission(Permission.CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD) == null)
                return false;
            // Users holding the edit-without-card permission skip re-entering the card. Everyone
            // else must confirm the attached card, and a cancelled popup (null) blocks access.
            if (checkClientCard && isClientCardAttached)
            {
                if (CurrentUser.Allowed(Permission.CAN_EDIT_ORDER_WITHOUT_CLIENT_CARD))
                    return true;

                if (ModelFactory.GroupSettings.EntryCardMode.In(EntryCardMode.Rms, EntryCardMode.BraratroCard5))
                {
                    // Only the first attached customer is checked; if that customer entity cannot
                    // be loaded, access is refused.
                    var customerEntity = Services.CommonEntities.TryGet<ICustomerEntity>(order.CustomerIds.First());
                    if (customerEntity == null)
                        return false;
                    if (ViewManager.ShowBraratroCard5ClientCardInputPopup(customerEntity.CardNumber) == null)
                        return false;
                }
                else
                {
                    if (ViewManager.ShowClientCardInputPopup(commonOrder.ClientCardNumber) == null)
                        return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// A fast-food order always opens on the fast-food screen whatever the current Routine is.
        /// Otherwise Routine chooses the screen, and any other value throws.
        /// </summary>
        internal virtual void TryNavigateToOrderEdit(IBaseOrderEntity order, bool showOrderSelectPanel, bool checkCanEdit, ILockedObjectsToken token)
        {
            if (checkCanEdit && !Services.Orders.HasEditPermissions(order, CurrentUser))
            {
                MessageBox.ShowError(TableViewsLocalResources.NotAllowedToAccessOwersTables);
                return;
            }

            var routine = order.IsFastFoodOrder() ? CashServerRoutine.FastFood : Routine;
            switch (routine)
            {
                case CashServerRoutine.FastFood:
                    ViewManager.NavigateToOrderEditFastFood(order.Id, token: token);
                    break;
                case CashServerRoutine.TableService:
                    ViewManager.NavigateToOrderEdit(order.Id, showOrderSelectPanel, token: token);
                    break;
                default:
                    throw new UnsupportedEnumValueException<CashServerRoutine>(nameof(Routine), Routine);
            }
        }

        public Maybe<IOrderType> GetOrderTypeForNewRegularOrder(IRestaurantSection section)
        {
            // The section's default type is used unless the section is null, the section has no
            // default, or the default is deleted. In those cases the common type lookup runs with
            // FillOnOrderCreate.
            if (section?.DefaultOrderType == null || section.DefaultOrderType.Deleted)
                return GetCommonOrderTypeForRequirements(OrderTypeFillRequirements.FillOnOrderCreate);
            return new Maybe<IOrderType>(section.DefaultOrderType);
        }
        public bool TryFillCommonOrderTypeIfRequired(IBaseOrderBuilder orderBuilder, OrderTypeFillRequirements requirements, ILockedObjectsToken token,
            bool silentMode = false)
        {
            if (orderBuilder == null) throw new ArgumentNullException(nameof(orderBuilder));
            if (token == null) throw new ArgumentNullException(nameof(token));

            if (requirements == OrderTypeFillRequirements.NotRequired)
                throw new ArgumentOutOfRangeException(nameof(requirements), requirements, "Invalid requirements");
            // Delivery builders and builders that already have a type need nothing, so they
            // succeed without a lookup or a save.
            if (orderBuilder is IDeliveryOrderBuilder || orderBuilder.OrderType != null)
                return true;

            var orderType = GetCommonOrderTypeForRequirements(requirements, silentMode);
            // Empty means the lookup wanted a choice it could not get, so the caller must stop.
            if (orderType.IsEmpty)
            {
                BrarovoActivity.SetFailureReason(nameof(GetCommonOrderTypeForRequirements) + " - orderType.IsEmpty");
                return false;
            }
            // A Maybe holding null means no type is needed yet; this returns true without saving.
            if (orderType.Value != null)
            {
                orderBuilder.OrderType = orderType.Value;
                // Saving under the caller's token writes the chosen type to the order immediately.
                orderBuilder.ToBaseOrder().Save(token);
            }
            return true;
        }

        public Maybe<IOrderType> GetCommonOrderTypeForRequirements(OrderTypeFillRequirements requirements, bool silentMode = false)
        {
            if (requirements == OrderTypeFillRequirements.NotRequired)
                throw new ArgumentOutOfRangeException(nameof(requirements), requirements, "Invalid requirements");

            // Only non-deleted order types with the Common service type are considered.
            var orderTypes = Services.ServerEntities
                .GetAllNotDeleted<IOrderType>(orderType => orderType.OrderServiceType == OrderServiceTypes.Common);

            var firstOrderType = orderTypes.FirstOrDefault(orderType => orderType.DefaultForServiceType);
            // A common type marked as the default is returned at once, before any requirement
            // check or prompt.
            if (firstOrderType != null)
                return new Maybe<IOrderType>(firstOrderType);
            // If the cafe's configured fill requirement ranks above the requested stage in enum
            // order, no type is required yet, so null is returned.
            if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements > requirements)
                return new Maybe<IOrderType>(null);

            // With no common types defined, the user is warned or the warning is logged, and null
            // lets the caller go on without a type.
            if (orderTypes.IsEmpty())
            {
                if (silentMode)
                    Log.Warn(@"Order types not defined.");
                else
                    MessageBox.ShowWarning(OrderScreenLocalResources.OrderTypesNotDefinedMessage);
                return new Maybe<IOrderType>(null);
            }

            // Choosing needs the user, so silent mode returns Empty and the caller fails.
            if (silentMode)
            {
                Log.Warn(@"Cannot select order type in silent mode.");
                return Maybe<IOrderType>.Empty;
            }

            // The popup's list comes from the orders service and is not the filtered common list.
            // Its Maybe result goes straight back to the caller.
            return ViewManager.ShowOrderTypeSelectPopup(Services.Orders.GetOrderedAvailableOrderTypes(false).ToList());
        }

        /// <summary>
        /// Steps run in order and any failure returns false: order type fill, menu and price-list
        /// check, before-cheque subscribers, stop list, then printing.
        /// </summary>
        public bool CheckAndPrint(IBaseOrderBuilder orderBuilder, List<IRootOrderItemBuilder> itemsToPrint,
            ILockedObjectsToken token, IPermissionChecker permissionChecker,
            IBackgroundRunner backgroundRunner, IUser user = null, bool needToPrintItems = true)
        {
            if (!TryFillCommonOrderTypeIfRequired(orderBuilder, OrderTypeFillRequirements.FillOnServicePrint, token, permissionChecker.IsSilent))
                return false;
            // The menu check runs only in interactive mode.
            if (!permissionChecker.IsSilent &&
                !Services.Orders.CheckOrderEntriesIncludedInMenuByPriceList(itemsToPrint, orderBuilder.RestaurantSection,
                    orderBuilder.GetPriceCategory(), orderBuilder.PricingTime,
                    orderBuilder is IDeliveryOrderBuilder, permissionChecker, orderBuilder))
                return false;
            if (Services.Orders.NotifyBeforeServiceChequeSubscribers(orderBuilder, itemsToPrint, backgroundRunner, token).ResultType != ServicePrintResultType.Success)
                return false;
            // Subscribers are still notified for an empty item list, but the stop list and
            // printing are skipped.
            if (itemsToPrint.Count == 0)
                return true;

            var negativeEntries = Services.Orders.GetNegativeProductsAmount(itemsToPrint);
            if (!Services.Orders.CheckStopList(negativeEntries, permissionChecker))
                return false;
            
            try
            {
                var printResult = Services.Orders.Print(orderBuilder, itemsToPrint, negativeEntries, permissionChecker, backgroundRunner, token, user, needToPrintItems);
                // When items are not meant to be printed, the print result is ignored and the call
                // succeeds.
                if (!needToPrintItems)
                    return true;
                if (printResult.ShowError && !permissionChecker.IsSilent)
                    MessageBox.ShowError(printResult.ErrorMessage);
                return printResult.ResultType == ServicePrintResultType.Success;
            }
            catch (CookingPlaceTypeNotConfiguredException e)
            {
                // A cooking place type that is not configured fails the print. The message is
                // logged in silent mode, shown to the user otherwise, and recorded as the
                // telemetry failure reason in both cases.
                if (permissionChecker.IsSilent)
                    Log.Warn("CookingPlaceType not configured.", e);
                else
                    MessageBox.ShowError(e.Message);
                BrarovoActivity.SetFailureReason(e.Message);
                return false;
            }
        }
    }
}

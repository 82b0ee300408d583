/*
 * Deletes orders, cancels reserves, splits orders across cash registers, records delivery opinions
 * and manages preliminary orders for the service. The deletion and cancellation paths take a
 * silent lock on the entity and run CheckOrderCanBeDeleted. They then pass a builder and the
 * lock's locked-objects token to DeleteOrderImpl, which calls the order service. Splitting runs
 * under the same kind of lock and returns either the original order or one order per split result.
 * The preliminary order helpers check the number and origin name and convert the product items
 * before calling the preliminary order service, turning some service exceptions into API
 * exceptions.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Unity;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions.PreliminaryOrders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.V5.Data;
using IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Editors;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Model;
using DeleteOperationException = Brarovo.CashServer.Services.Exceptions.DeleteOperationException;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using IPreliminaryOrder = Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder;
using IApiPreliminaryOrder = IxteMexApiV5::IxteMex.Api.V5.Data.PreliminaryOrders.IPreliminaryOrder;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
namespace IxteMex.Api.V5 {
    using ISurveyItem = Brarovo.CashServer.Services.Data.Survey.ISurveyItem;
    using ICookingPlaceType = Brarovo.CashServer.Services.Data.ICookingPlaceType;
    using IReserve = Brarovo.CashServer.Services.Data.IReserve;
    internal sealed partial class OperationService : System.MarshalByRefObject, IxteMexApiV5::IxteMex.Api.V5.IOperationService, IDisposable {

        #region Вспомогательные свойства

        /// <summary>
        /// Delivery orders are rejected before any lock is taken, and the message names the
        /// cancellation method to call instead.
        /// </summary>
        private void DeleteOrder(IUser user, IBaseOrderEntity order)
        {
            if (order is IDeliveryOrder)
            {
                throw new EntityUsingException(order.Id, "Delivery orders cannot be deleted. Use “{0}” method to cancel them.", "CancelNewDelivery");
            }

            // The checks and the deletion both run while this lock is held, and the deletion
            // receives the same locked-objects token, so it works on the objects already locked
            // here.
            using (var lockHolder = order.GetNewLockSilent())
            {
                if (!lockHolder.IsSuccessLock)
                {
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
                }

                CheckOrderCanBeDeleted(order, user);
                DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Non-prepay payments are removed from the builder first, so only prepay payments remain
        /// on the order handed to the service; a DeleteOperationException from the service is
        /// rethrown as EntityUsingException with the order id and the service message.
        /// </summary>
        private static void DeleteOrderImpl(IUser user, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
        {
            orderBuilder.Payments.RemoveAll(i => !i.Prepay);
            try
            {
                // The checker turns a permission denial message into a PermissionDeniedException,
                // which is not caught here and reaches the caller unchanged.
                var permissionChecker = new PluginPermissionChecker(user, message => new PermissionDeniedException(message));
                Services.Orders.DeleteOrder(orderBuilder, null, token, user, permissionChecker,
                    ServiceBackgroundRunner.Silent, null, IxteMex.Api.Common.PluginCallerDeterminator.Instance, false, false, null, true);
            }
            catch (DeleteOperationException e)
            {
                throw new EntityUsingException(orderBuilder.Id, "Can't delete order. " + e.Message);
            }
        }

        /// <summary>
        /// The reserve checks and the linked order's deletion checks all run before anything is
        /// saved, so a failed check leaves both the reserve and its order unchanged.
        /// </summary>
        private void CancelReserve(IUser user, IReserveEntity reserve, ReserveCancelReason reason)
        {
            using (var lockHolder = reserve.GetNewLockSilent())
            {
                if (!lockHolder.IsSuccessLock)
                {
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
                }

                //В связи с тем что при отмене бронирования его заказ удаляется в случае,
                // когда бронь можно редактировать, заказ тоже должен быть доступен для редактирования. 
                EditSessionWriter.CheckReserveEditPermission(user);
                EditSessionWriter.CheckReserveStatusIsNew(reserve.Status);

                // An empty OrderId means the reserve has no order, and then only the reserve
                // itself is cancelled and saved.
                var order = reserve.OrderId != Guid.Empty ? Services.FrontEntities.Get<IBaseOrderEntity>(reserve.OrderId) : null;
                if (order != null)
                {
                    CheckOrderCanBeDeleted(order, user);
                }

                IReserveBuilder reserveBuilder = reserve.CreateBuilder();
                reserveBuilder.Status = ReserveStatus.Cancelled;
                // The API cancel reason is converted to the cancel cause that is stored on the
                // reserve builder.
                reserveBuilder.CancelCause = EditSessionWriter.ConvertCancelCause(reason);
                EditSessionWriter.UpdateReserveModificationInfo(reserveBuilder, user);
                // The reserve is saved first, and then its order is deleted with the same
                // locked-objects token that guards the reserve.
                reserveBuilder.ToReserve().Save(lockHolder.LockedObjects);

                if (order != null)
                {
                    DeleteOrderImpl(user, order.CreateBuilder(), lockHolder.LockedObjects);
                }
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure throws, so an order with a printed
        /// item and a positive prepay sum reports the printed-items error, not the prepay error.
        /// </summary>
        private static void CheckOrderCanBeDeleted(IBaseOrder order, IUser user)
        {
            EditSessionWriter.CheckOrderAccessPermissions(order, user);

            IEnumerable<IRootOrderItem> includedItems = Services.Orders.GetIncludedItems(order);
            // Included items come from the order service, whereas the not-printed check below
            // reads order.Items directly.
            if (includedItems.Any(i => i.PrintTime != null))
            {
                throw new ConstraintViolationException("Cannot delete order with not deleted printed items.");
            }
            
            if (Services.Orders.DoesOrderHaveProcessedPayments(order))
            {
                throw new ConstraintViolationException("Cannot delete order with processed payments.");
            }

            // When a session check is needed, deletion needs a cash server station and every cafe
            // session open.
            if (NeedToCheckSession(order))
            {
                if (Services.LocalDevices.IsWaiterStation)
                {
                    throw new ConstraintViolationException("Cannot delete order with new or deleted items on waiter station. Need cash server station.");
                }
                if (!Services.CafeSessions.IsAllCafeSessionsOpen)
                {
                    throw new ConstraintViolationException("Cannot delete order with new or deleted items with some closed cafe sessions. Need all cafe sessions be opened.");
                }
            }

            var hasNotPrintedItems = order.Items.Any(item => item.PrintTime == null);
            // The permission is only demanded when at least one item has no PrintTime; an order
            // with no items skips this check.
            if (hasNotPrintedItems) EditSessionWriter.CheckPermission(user, "Access denied. User must have {0} permission to delete order with not printed items.", Permission.CAN_DELETE_NOT_PRINTED_ITEMS);
            // Only a prepay sum above zero blocks deletion; a sum of zero passes.
            if (order.GetPrepaySum() > 0) throw new ConstraintViolationException("Cannot delete order with prepay.");
        }

        /// <summary>
        /// A prepaid order always needs the session check. Any other order needs it only when it
        /// has current or removed items and the service does not allow deletion out of session. For
        /// example, an order that was never prepaid and has no current or removed items returns
        /// false, so it can be deleted on a waiter station.
        /// </summary>
        private static bool NeedToCheckSession(IBaseOrder order)
        {
            // В инвариант удаления заказа/добавления оплаты входит проверка открытия сессии текущего кафе для попадания оплаты от удаляемого заказа в эту сессию.
            // Удаление заказов не может быть согласовано с закрытием сессии.
            if (order.WasPrepaid)
            {
                return true;
            }

            return (order.Items.Count > 0 || order.RemovedOrderItems.Count > 0) && !Services.Orders.CanDeleteOutOfSession(order);
        }

        /// <summary>
        /// Returns the non-deleted payment types whose IsPayOnWaiterAllowed is true.
        /// </summary>
        private static IEnumerable<IPaymentType> GetPaymentTypesToPayOutOnUser()
        {
            return Services.ServerEntities.GetAllNotDeleted<IPaymentType>().Where(p => p.IsPayOnWaiterAllowed());
        }

        #endregion

        #region Вспомогательные поля

        /// <summary>
        /// Both properties resolve from the Unity factory container on every access instead of
        /// storing the instance.
        /// </summary>
        private static IControllerFactory Controllers => UnityHelper.GetFactoryContainer().Resolve<IControllerFactory>();
        private static IPrintManager PrintManager => UnityHelper.GetFactoryContainer().Resolve<IPrintManager>();

        #endregion

        #region Вспомогательные методы

        [SuppressMessage("CodeQuality", "IDE0051: Неиспользуемые закрытые члены")]
        private static decimal GetPrice(IProduct product, IProductSize productSize, IClientPriceCategory priceCategory, DateTime pricingTime)
        {
            return Services.PriceList.GetPrice(product, productSize, priceCategory, null, pricingTime);
        }

        [SuppressMessage("CodeQuality", "IDE0051: Неиспользуемые закрытые члены")]
        private static IEnumerable<IProductSize> GetProductScaleSizes(IProductScale scale)
        {
            // Returns only non-deleted sizes whose Scale equals the given scale.
            return Services.ServerEntities.GetAllNotDeleted<IProductSize>(size => size.Scale == scale);
        }

        [SuppressMessage("CodeQuality", "IDE0051: Неиспользуемые закрытые члены")]
        private static List<List<IOrderCookingItem>> GetOrderItemProductGroups(IBaseOrderEntity order)
        {
            // One projector is shared by every item so that all projections use the same per-order
            // price and discount lookups.
            var projector = new Projector();
            // Items are first grouped by guest and then split into mix groups within each guest,
            // so a resulting inner list never mixes items of different guests.
            return order.Items
                .GroupBy(orderItem => orderItem.GuestId)
                .SelectMany(itemsOfGuest => itemsOfGuest.GetMixGroups<IRootOrderItem, ICookingOrderItem>())
                .Select(mixGroup => mixGroup.Select(orderItem => projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order])).ToList())
                .ToList();
        }
        
        /// <summary>
        /// Returns the original order alone on a waiter station, when the current group does not
        /// require splitting, or when the order has no included items; otherwise returns one order
        /// per split result from the order service.
        /// </summary>
        private IEnumerable<IBaseOrderEntity> SplitOrderBetweenCashRegisters(IUser user, IBaseOrderEntity order)
        {
            using (var lockHolder = order.GetNewLockSilent())
            {
                if (!lockHolder.IsSuccessLock)
                {
                    throw new EntityAlreadyInUseException("One or more objects used in edit session are already in use.");
                }

                // The open-status check runs only after the lock is taken, so the status cannot
                // change between this check and the split.
                EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

                if (order is IDeliveryOrder)
                {
                    throw new ConstraintViolationException("Cannot split delivery order.");
                }

                var orderBuilder = order.CreateBuilder();
                EditSessionWriter.CheckOrderAccessPermissions(orderBuilder, user);

                // These are the same three no-split conditions that NeedToSplitOrderBeforePayment
                // checks before it looks at the cash register mapping.
                if (Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters ||
                    Services.Orders.GetIncludedItems(order).IsEmpty())
                {
                    return order.AsSequence();
                }

                var splitted =
                    Services.Orders.GetOrdersList(orderBuilder, user, null, true, lockHolder.LockedObjects);
                // Each builder is turned into an order while the lock is held, and only then is
                // each split result disposed.
                var result = splitted.Select(o => o.OrderBuilder.ToBaseOrder()).ToList();
                splitted.ForEach(o => o.Dispose());
                return result;
            }
        }

        /// <summary>
        /// Applies the same early exits as SplitOrderBetweenCashRegisters without taking a lock. It
        /// then builds a payment mode selection from the cash registers that the included items
        /// route to. Fewer than two payment infos means no split. Otherwise the group setting
        /// decides between asking the cashier and splitting silently, so two payment infos with
        /// AskCashierForMultiCashRegisterPayment off give SplitSilentlyRequired.
        /// </summary>
        private CheckSplitRequiredResult NeedToSplitOrderBeforePayment(IBaseOrder order)
        {
            EditSessionWriter.CheckOrderStatusIsOpen(order.Status);

            if (Services.LocalDevices.IsWaiterStation || !Services.Config.Group.Current.AllowFiscalGroupOverride.NeedSplitOrderBetweenCashRegisters ||
                Services.Orders.GetIncludedItems(order).IsEmpty())
            {
                return CheckSplitRequiredResult.DoNotNeedSplit;
            }

            var currentGroup = Services.Config.Group.Current;

            Dictionary<ICookingPlaceType, ICashRegister> cookingPlaceTypeToCashRegister =
                currentGroup.GetCookingPlaceTypeToCashRegisterMapping();
            // Each included item can yield several cash registers through the current group's
            // mapping from cooking place type to cash register.
            var cashRegistersWithItems = Services.Orders
                .GetIncludedItems(order).SelectMany(product => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister));

            var paymentsModeSelection = ModelFactoryBase.Instance.GetMultiCashRegistersPaymentModeSelection(currentGroup, cashRegistersWithItems, order);

            if (paymentsModeSelection.PaymentInfos.Count < 2)
            {
                //We need at least 2 cash registers
                return CheckSplitRequiredResult.DoNotNeedSplit;
            }

            if (!currentGroup.AskCashierForMultiCashRegisterPayment)
            {
                return CheckSplitRequiredResult.SplitSilentlyRequired;
            }

            return CheckSplitRequiredResult.SplitRequired;
        }

        /// <summary>
        /// Marks must lie between 0 and 100 inclusive, and every mark id must match a non-deleted
        /// survey item; an empty dictionary passes both checks. The opinion is then queued for
        /// update rather than saved directly here.
        /// </summary>
        private static void ChangeDeliveryOpinion(Guid deliveryId, string opinionComment, IDictionary<Guid, int> marks)
        {
            // For example, a mark of 101 puts the entry "<id: …, mark: 101>" into the exception's
            // actual-value text, and entries are joined with "; ".
            var invalidMarks = marks.Where(mark => mark.Value < 0 || mark.Value > 100).ToArray();
            if (invalidMarks.Any())
            {
                throw new ArgumentOutOfRangeException($"{nameof(marks)}", invalidMarks.Select(mark => $"<id: {mark.Key}, mark: {mark.Value}>").Join("; "),
                    "There are marks with incorrect values.");
            }

            var surveyItemsIds = Services.ServerEntities.GetAllNotDeleted<ISurveyItem>().Select(si => si.Id);
            // Except returns each unknown id once, even if the same id came in more than once.
            var notFoundSurveyItems = marks.Select(mark => mark.Key).Except(surveyItemsIds).ToArray();
            if (notFoundSurveyItems.Any())
            {
                throw new ArgumentException(string.Format("Survey item(s) with id {0} was/were not found.", string.Join(";", notFoundSurveyItems.Select(i => i.ToString()))), nameof(marks));
            }

            var customerOpinion = new CustomerOpinion(deliveryId, opinionComment, marks);
            Services.CashServer.UpdateTasksQueueManager.AddEntityToUpdateQueue(customerOpinion);
        }
        #endregion

        #region IPreliminaryOrderBook

        /// <summary>
        /// Deleted preliminary orders are filtered out, so callers only ever see live ones.
        /// </summary>
        private static IEnumerable<IPreliminaryOrder> GetPreliminaryOrders()
        {
            return Services.FrontEntities.GetAll<IPreliminaryOrder>(o => !o.Deleted);
        }

        /// <summary>
        /// Throws EntityNotFoundException, typed with the API preliminary order interface, for an
        /// id that is missing or deleted.
        /// </summary>
        private static IPreliminaryOrder GetPreliminaryOrderById(Guid id)
        {
            IPreliminaryOrder order = TryGetPreliminaryOrderById(id);
            if (order == null)
            {
                throw new EntityNotFoundException(id, typeof (IApiPreliminaryOrder));
            }
            return order;
        }

        /// <summary>
        /// A deleted order is treated the same as a missing one and gives null.
        /// </summary>
        private static IPreliminaryOrder TryGetPreliminaryOrderById(Guid id)
        {
            IPreliminaryOrder order = Services.FrontEntities.TryGet<IPreliminaryOrder>(id);
            if (order == null || order.Deleted)
            {
                return null;
            }
            return order;
        }

        /// <summary>
        /// The number, the origin name and all item conversions are checked before CreateOrder is
        /// called, so invalid input creates nothing.
        /// </summary>
        private IPreliminaryOrder CreatePreliminaryOrder(string number, string originName,
            IReadOnlyList<PreliminaryOrderItemProduct> products)
        {
            CheckPreliminaryOrderNumber(number);

            CheckPreliminaryOrderOriginName(originName);

            PreliminaryOrderProductItem[] itemsBuilders = ConvertPreliminaryOrderItems(products);

            return Services.PreliminaryOrders.CreateOrder(number, originName, itemsBuilders);
        }

        /// <summary>
        /// Deleting a missing or already deleted order returns silently, so calling this twice with
        /// the same id is harmless.
        /// </summary>
        private static void DeletePreliminaryOrder(Guid orderId)
        {
            IPreliminaryOrder order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
            if (order == null || order.Deleted)
            {
                return;
            }

            Services.PreliminaryOrders.DeleteOrder(order);
        }

        /// <summary>
        /// Unlike deletion, a missing or deleted order throws. Inputs are validated before the
        /// service call. A deletion during the change becomes EntityNotFoundException, and
        /// product-not-found or remote-call failures become
        /// PreliminaryOrderEditTemporaryUnavailableException with the original message.
        /// </summary>
        private void ChangePreliminaryOrder(Guid orderId, string newNumber, string newOriginName, IReadOnlyList<PreliminaryOrderItemProduct> newProducts)
        {
            IPreliminaryOrder order = Services.FrontEntities.TryGet<IPreliminaryOrder>(orderId);
            if (order == null || order.Deleted)
            {
                throw new EntityNotFoundException(orderId, typeof (IApiPreliminaryOrder));
            }
            CheckPreliminaryOrderNumber(newNumber);
            CheckPreliminaryOrderOriginName(newOriginName);
            PreliminaryOrderProductItem[] itemsBuilders = ConvertPreliminaryOrderItems(newProducts);
            try
            {
                Services.PreliminaryOrders.ChangeOrder(order, newNumber, newOriginName, itemsBuilders);
            }
            catch (OrderWasDeletedException)
            {
                throw new EntityNotFoundException(order.Id, typeof (IApiPreliminaryOrder));
            }
            catch (ProductNotFoundException e)
            {
                throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
            }
            catch (RemoteCallException e)
            {
                throw new PreliminaryOrderEditTemporaryUnavailableException(e.Message);
            }
        }

        /// <summary>
        /// The source reported for a preliminary order is its own Id.
        /// </summary>
        private static Guid GetPreliminaryOrderSource(IApiPreliminaryOrder order)
        {
            return order.Id;
        }

        /// <summary>
        /// A null number is accepted. Up to 50 characters are allowed, so a 50-character number
        /// passes and a 51-character number throws with 50, the number and 51 as message arguments;
        /// an empty string passes.
        /// </summary>
        private static void CheckPreliminaryOrderNumber(string number)
        {
            if (number == null) return;
            if (number.Length > 50)
            {
                throw new ConstraintViolationException(
                    "Maximum allowed preliminary order number length is {0}, but length of “{1}” is {2}.",
                    50, number, number.Length);
            }
        }

        /// <summary>
        /// A null origin name is accepted, but an empty or whitespace-only name is rejected; a name
        /// of exactly 20 characters passes and 21 characters throws.
        /// </summary>
        private static void CheckPreliminaryOrderOriginName(string originName)
        {
            if (originName == null) return;
            if (string.IsNullOrWhiteSpace(originName))
            {
                throw new ConstraintViolationException("Origin name must be non-empty string.");
            }

            if (originName.Length > 20)
            {
                throw new ConstraintViolationException(
                    "Maximum allowed origin name length is {0}, but length of “{1}” is {2}.",
                    20, originName, originName.Length);
            }
        }

        /// <summary>
        /// A null list throws ArgumentNullException. Otherwise the result has one entry per input
        /// item in the same order, each converted by ConvertPreliminaryOrderProductItem, and an
        /// empty list gives an empty array.
        /// </summary>
        private PreliminaryOrderProductItem[] ConvertPreliminaryOrderItems(
            IReadOnlyList<PreliminaryOrderItemProduct> productsItems)
        {
            if (productsItems == null)
            {
                throw new ArgumentNullException("productsItems");
            }

            var builders = new PreliminaryOrderProductItem[productsItems.Count];
            for (int i = 0; i < productsItems.Count; i++)
            {
                builders[i] = ConvertPreliminaryOrderProductItem(productsItems[i]);
            }
            return builders;
        }

        #endregion
    }
}

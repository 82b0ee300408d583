/*
 * Deletes one already-printed root item from an order as a single edit action. Through
 * IEditActionBase it reports the order id to lock and the CAN_DELETE_PRINTED permission, and it
 * checks the raw arguments and the entity stubs. WriteChanges resolves the order and the item from
 * entities created earlier in the session or from the cache. It then validates them with
 * CheckArguments and hands them to Apply. Apply builds the deletion method, lets extensions refuse
 * the deletion, prints a kitchen cheque for cooking items, deletes the item and recalculates
 * confirmed sums when the order needs it.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV6::IxteMex.Api.Editors.Stubs;
using IxteMex.Localization.Resources;
using IEntity = IxteMexApiV6::IxteMex.Api.Data.Common.IEntity;
using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;

namespace IxteMex.Api.V6.Editors.Actions
{
    [Serializable]
    internal sealed class DeletePrintedOrderItem : IEditActionBase
    {
        /// <summary>
        /// Runs only after CheckArguments has passed. The operation owner is the order's waiter,
        /// and the session user when the order has no waiter.
        /// </summary>
        private static void Apply(string comment, WriteoffOptions writeoffOptions, IBaseOrderBuilder order, IRootOrderItemBuilder deletingItem, SessionContext context)
        {
            var operationOwner = order.Waiter ?? context.User;

            // WriteoffOptions is non-null here because PreCheckArguments rejects a null value, so
            // its removal type id can be read directly.
            var removalType = ServiceFactory.Instance.ServerEntities.Get<IRemovalType>(writeoffOptions.RemovalType.Id);

            // A deletion user is resolved only when the options name one. Otherwise null goes into
            // both the check and the deletion method.
            var deletionUser = writeoffOptions.User != null ? EditSessionWriter.GetUser(writeoffOptions.User) : null;

            // The options are validated before any extension call, printing or deletion takes
            // place.
            EditSessionWriter.CheckWriteoffOptions(comment, writeoffOptions, removalType, deletionUser);

            var orderDeletionMethod = EditSessionWriter.CreateDeletionMethod(comment, writeoffOptions, removalType, deletionUser, operationOwner);

            // Extensions see the deletion before anything is printed or changed. A
            // DeleteOperationException becomes an EntityUsingException on the order id, with the
            // item name put in front of the extension's message.
            try
            {
                ServiceFactory.Instance.ApiExtensions.ActionOnBeforeDeletePrintedItem(order, new[] { deletingItem.Id }, orderDeletionMethod, context.User);
            }
            catch (DeleteOperationException ex)
            {
                throw new EntityUsingException(order.Id, string.Format("Cannot delete “{0}”. {1}", deletingItem.GetName(), ex.Message));
            }

            // Only cooking items get a kitchen cheque. Its reason combines the removal type name
            // with the built method's comment, and it is printed before DeletePrintedRootItems
            // runs.
            var cookingOrderItem = deletingItem as ICookingOrderItem;
            if (cookingOrderItem != null)
            {
                var reason = string.Format(OrderScreenLocalResources.KitchenChequeDeletionReasonFormat,
                                           removalType.Name, orderDeletionMethod.Comment);
                EditSessionWriter.PrintManager.PrintProductsDeletedServiceCheque(order, new[] { cookingOrderItem }, reason, ServiceFactory.Instance.Orders.CreatePrinterCounter(order));
            }

            // Penalty is zero and no lock tokens are released. Removal type name and comment come from
            // the built deletion method, not from the raw arguments.
            ServiceFactory.Instance.Orders.DeletePrintedRootItems(orderBuilder: order,
                                                                  orderItems: deletingItem.AsSequence(),
                                                                  deletionMethod: orderDeletionMethod,
                                                                  cashier: context.User,
                                                                  authData: context.AuthData,
                                                                  cause: orderDeletionMethod.RemovalType.Name,
                                                                  penalty: 0,
                                                                  operationFailedCallback: null,
                                                                  comment: orderDeletionMethod.Comment,
                                                                  token: LockedObjectsTokenExtensions.Empty);

            // Если этот удаляем товар установил флаг IsBillCancelledWithoutConfirmation, то необходимо пересчитать ConfirmedResult*
            if (order.BillCancelledWithoutConfirmation)
                ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(order);
        }

        #region Properties

        /// <summary>
        /// Free-text deletion comment. PreCheckDeletionComment checks it, and it then goes into the
        /// built deletion method.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Required. Its RemovalType id and optional User drive the checks and the deletion in
        /// Apply.
        /// </summary>
        public WriteoffOptions WriteoffOptions { get; set; }

        /// <summary>Заказ, в котором удаляется напечатанный товар</summary>
        public IOrderStub Order { get; set; }

        /// <summary>Удаляемый товар заказа</summary>
        public IOrderRootItemStub OrderItem { get; set; }

        /// <summary>Перечислить идентификаторы объектов, которые следует заблокировать перед выполнением действия</summary>
        /// <returns>Коллекция идентификаторов объектов, которые следует заблокировать</returns>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an order stub that is also an IEntity yields an id. For any other stub, nothing
            // is locked.
            var orderStub = this.Order as IEntity;
            if (orderStub != null)
                yield return orderStub.Id;
        }

        /// <summary>
        /// Exactly one permission is required for this action.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            yield return Permission.CAN_DELETE_PRINTED;
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // The null checks run first, so the comment check below never sees a missing order,
            // item or options.
            if (this.WriteoffOptions == null)
                throw new ArgumentNullException("DeletePrintedOrderItem.WriteoffOptions");

            if (this.Order == null)
                throw new ArgumentNullException("DeletePrintedOrderItem.Order");

            if (this.OrderItem == null)
                throw new ArgumentNullException("DeletePrintedOrderItem.OrderItem");

            PreCheckArguments(this.Comment, this.WriteoffOptions, this.Order, this.OrderItem);
        }

        #endregion

        /// <summary>
        /// Only the comment is validated at this stage, before any entity has been resolved.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] string comment, [AutoGenerated] WriteoffOptions writeoffOptions, [AutoGenerated] IOrderStub order, [AutoGenerated] IOrderRootItemStub orderItem)
        {
            EditSessionWriter.PreCheckDeletionComment(comment);
        }

        /// <summary>
        /// Works on the resolved builders. Each rule throws on failure, which stops the action
        /// before Apply changes anything.
        /// </summary>
        private void CheckArguments([AutoGenerated] string comment, [AutoGenerated] WriteoffOptions writeoffOptions, [AutoGenerated] IBaseOrderBuilder order,
                                    [AutoGenerated] IRootOrderItemBuilder orderItem, SessionContext context)
        {
            // An item with no print time belongs to the ordinary deletion action, as the message
            // says.
            if (orderItem.PrintTime == null)
                        throw new ConstraintViolationException("Order item product {0} ({1}) wasn't printed and cannot be deleted with “DeletePrintedOrderItemProduct” method. Use “DeleteOrderItemProduct” instead.",
                                                               orderItem.GetName(), orderItem.Id);

                    // Repeating a deletion in the same or a later action fails here.
                    if (orderItem.IsDeleted())
                        throw new ConstraintViolationException("Order item product {0} ({1}) has already been deleted and cannot be deleted again.",
                                                               orderItem.GetName(), orderItem.Id);

                    // Printed service items are refused with NotSupportedException rather than a
                    // constraint violation.
                    if (orderItem is IServiceOrderItemBuilder)
                        throw new NotSupportedException(string.Format("Cannot delete “{0}” ({1}). Deleting printed service order items is not supported.",
                                                                                  ((IServiceOrderItem)orderItem).GetName(), orderItem.Id));
                    // A timed service item can be deleted only while it is not running.
                    var timePayServiceItem = orderItem as ITimePayServiceOrderItemBuilder;
                    if (timePayServiceItem != null)
                    {
                        if (timePayServiceItem.IsStarted())
                            throw new ConstraintViolationException("Order item product {0} ({1}) is running service. Stop service before deleting.",
                                                                   orderItem.GetName(), orderItem.Id);
                    }

                    // Only orders in the new status can lose printed items.
                    EditSessionWriter.CheckOrderStatusIsNew(order.Status);

                    EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

                    // The item is passed as the left side of the Either, which marks it as a root
                    // item rather than a choice binding.
                    EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, context.User, Either<IRootOrderItem, IChoiceBindingEntry>.CreateLeft(orderItem));
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var comment = this.Comment;
            var writeoffOptions = this.WriteoffOptions;
            // The order may be one created by an earlier action in the same session or one already
            // held in the cached entities.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);
            // The conversion lambda needs the resolved order, so the order has to be resolved
            // before the item.
            var orderItem = EditSessionWriter.GetOrderRootItem(createdEntities, this.OrderItem, () => EditSessionWriter.ConvertOrderRootItem(this.OrderItem, order));

            // Validation runs against the current state of the builders, just before that state is
            // changed.
            CheckArguments(comment, writeoffOptions, order, orderItem, context);
            Apply(comment, writeoffOptions, order, orderItem, context);

            // Records the order among the session's changed orders once the deletion has gone
            // through.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// A new order stub is checked against this session number and action index. An existing
        /// one is checked as an IBaseOrderEntity.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (this.Order is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) this.Order, sessionNumber, actionIndex);
            else
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(this.Order);

            // Разрешили создавать и удалять товар шаблонов в одном пакете. Возможно, правильнее здесь проверять,
            // что товар шаблона создается в этом сеансе, однако такая проверка будет работать только в первую
            // очередь и только в том случае, если шаблон был создан в этом сеансе. Попытка же создать и удалить
            // существующий товар шаблона заранее невозможна из-за проверки IsDeleted в CheckArguments.
            if (this.OrderItem is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) this.OrderItem, sessionNumber, actionIndex);
        }
    }
}

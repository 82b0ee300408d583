/*
 * Deletes items that have already been printed from an order as a write-off, as one action of an
 * edit session. PreCheckArguments and CheckEntityStubs check the stub properties before any
 * builders exist. WriteChanges resolves the order and item stubs into builders, checks them in
 * CheckArguments and then runs Apply. Apply asks API extensions for consent, prints a kitchen
 * deletion cheque for cooking items, deletes the items and may recalculate confirmed sums. The
 * session is also told to lock the order and to require CAN_DELETE_PRINTED.
 */
extern alias IxteMexApiV8;
using IEntity = IxteMexApiV8::IxteMex.Api.Data.Common.IEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V8.Editors.Actions {
    [Serializable]
    internal sealed class DeletePrintedOrderItems : IEditActionBase {
        /// <summary>
        /// Performs the deletion once all checks have passed. Its steps run in a fixed order: build
        /// the deletion method, consult extensions, print, delete, recalculate.
        /// </summary>
        private static void Apply(string comment, WriteoffOptions writeoffOptions, IBaseOrderBuilder order,
            IReadOnlyList<IRootOrderItemBuilder> deletingItems, SessionContext context)
        {
            // The order's waiter is recorded on the deletion; the session user is used only when
            // the order has none.
            IUser waiterForDelete = order.Waiter ?? context.User;
            var removalType = ServiceFactory.Instance.ServerEntities.Get<Brarovo.CashServer.Services.Data.IRemovalType>(writeoffOptions.RemovalType.Id);
            // With no user in the write-off options, userForDelete stays null and is passed to
            // CheckWriteoffOptions and CreateDeletionMethod as null.
            IUser userForDelete = writeoffOptions.User != null ? EditSessionWriter.GetUser(writeoffOptions.User) : null;
            EditSessionWriter.CheckWriteoffOptions(comment, writeoffOptions, removalType, userForDelete);
            
            var deletionMethod = EditSessionWriter.CreateDeletionMethod(comment, writeoffOptions, removalType, userForDelete,
                waiterForDelete);

            //отправляем события Api о предстоящем удалении у расширений
            try
            {
                // Extensions can veto the removal by throwing DeleteOperationException. Because
                // this runs before printing and deleting, a veto leaves the order untouched.
                ServiceFactory.Instance.ApiExtensions.ActionOnBeforeDeletePrintedItem(
                    order, deletingItems.Select(i => i.Id).ToList(), deletionMethod, context.User);
            }
            catch (DeleteOperationException e)
            {
                // The veto is rethrown against the order with every item name, e.g. items "Soup"
                // and "Tea" give "Cannot delete “Soup, Tea”." followed by the extension's message.
                throw new EntityUsingException(order.Id, 
                    $"Cannot delete “{deletingItems.Select(i => i.GetName()).Join(", ")}”. {e.Message}");
            }

            //если есть блюда для отправки в очередь готовки - отправляем чек на удаление в очередь

            var deletingItemsToPrint = deletingItems.OfType<ICookingOrderItem>().ToArray();
            // Only items implementing ICookingOrderItem go on the kitchen cheque. If none of the
            // deleted items do, nothing is printed.
            if (deletingItemsToPrint.Any()) {
                // The cheque reason combines the removal type name and the deletion comment
                // through a localized format.
                string deletionReason = String.Format(OrderScreenLocalResources.KitchenChequeDeletionReasonFormat,
                    removalType.Name, deletionMethod.Comment);
                PrintManager.Instance.PrintProductsDeletedServiceCheque(order, deletingItemsToPrint, deletionReason,
                    ServiceFactory.Instance.Orders.CreatePrinterCounter(order));
            }

            //удаляем позиции
            ServiceFactory.Instance.Orders.DeletePrintedRootItems(order, deletingItems, deletionMethod, context.User, context.AuthData,
                deletionMethod.RemovalType.Name, 0m, null, deletionMethod.Comment, LockedObjectsTokenExtensions.Empty);

            // For a bill cancelled without confirmation, confirmed result sums are recomputed
            // after the items are gone.
            if (order.BillCancelledWithoutConfirmation) {
                ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(order);
            }
        }

        /// <summary>
        /// Deletion comment.
        /// </summary>
        [NotNull]
        public string Comment { get; set; }

        /// <summary>
        /// Parameters of items writing off.
        /// </summary>
        [NotNull]
        public WriteoffOptions WriteoffOptions { get; set; }

        /// <summary>
        /// Order.
        /// </summary>
        [NotNull]
        public IOrderStub Order { get; set; }

        /// <summary>
        /// Items of the delete.
        /// </summary>
        [NotNull]
        public IReadOnlyList<IOrderRootItemStub> OrderItems { get; set; }

        /// <summary>
        /// Produces text such as "DeletePrintedOrderItems (Items: 'id1', 'id2', Order: 'id3')".
        /// Item stubs that are not IEntity are left out of the list.
        /// </summary>
        string IEditActionBase.Description {
            get {
                return string.Format("{0} (Items: '{1}', Order: '{2}')",
                    GetType().Name,
                    string.Join("', '", OrderItems?.OfType<IEntity>().Select(i => i.Id)),
                    (Order as IEntity)?.Id);
            }
        }

        /// <summary>
        /// Only an order stub that is an IEntity yields an id to lock; otherwise nothing is locked.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            if (Order is IEntity) {
                yield return Order.Id;
            }
        }

        /// <summary>
        /// Deleting printed items requires exactly one permission.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
            yield return Permission.CAN_DELETE_PRINTED;
        }

        /// <summary>
        /// Rejects missing WriteoffOptions, Order or OrderItems. Comment is not null-checked here
        /// and goes straight to the comment check.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context) {
            if (WriteoffOptions == null) {
                throw new ArgumentNullException("DeletePrintedOrderItems.WriteoffOptions");
            }
            if (Order == null) {
                throw new ArgumentNullException("DeletePrintedOrderItems.Order");
            }
            if (OrderItems == null) {
                throw new ArgumentNullException("DeletePrintedOrderItems.OrderItems");
            }
            PreCheckArguments(Comment, WriteoffOptions, Order, OrderItems);
        }

        /// <summary>
        /// Of its arguments, this check looks only at the deletion comment.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] string comment,
                                       [AutoGenerated] WriteoffOptions writeoffOptions,
                                       [AutoGenerated] IOrderStub order, 
                                       [AutoGenerated] IReadOnlyList<IOrderRootItemStub> orderItems) {
            EditSessionWriter.PreCheckDeletionComment(comment);
        }

        private void CheckArguments([AutoGenerated] string comment,
                                    [AutoGenerated] WriteoffOptions writeoffOptions,
                                    [AutoGenerated] IBaseOrderBuilder order, 
                                    [AutoGenerated] IReadOnlyList<IRootOrderItemBuilder> orderItems,
                                    SessionContext context)
        {
            // Each item must be deletable as a printed item and must pass the cancelled-bill check
            // for the session user.
            foreach (var orderItem in orderItems) {
                EditSessionWriter.CheckDeletePrintedOrderItem(orderItem);
                EditSessionWriter.CheckBillCancelledWithoutConfirmation(order, context.User, Either<IRootOrderItem, IChoiceBindingEntry>.CreateLeft(orderItem));
            }
            // The order must be in New status, and the user must have access to it.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
            string comment = Comment;
            var writeoffOptions = WriteoffOptions;
            // The order is resolved first because converting item stubs below needs it.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            // Each item is taken from the entities created earlier in the session when present;
            // otherwise the stub is converted against the resolved order.
            var orderItems = OrderItems
                .Select(s => EditSessionWriter.GetOrderRootItem(createdEntities, s, () => EditSessionWriter.ConvertOrderRootItem(s, order)))
                .ToList();
            CheckArguments(comment, writeoffOptions, order, orderItems, context);
            Apply(comment, writeoffOptions, order, orderItems, context);
            // Registers the order as changed in the session cache after the deletion.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// New-entity stubs are checked against the session number and action index. An existing
        /// order must resolve as an IBaseOrderEntity, while existing item stubs get no check here.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
            if (Order is INewEntityStub) {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub) Order, sessionNumber, actionIndex);
            } else {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
            foreach (var orderItem in OrderItems)
            {
                if (orderItem is INewEntityStub)
                {
                    EditSessionWriter.CheckNewEntityStub((NewEntityStub)orderItem, sessionNumber, actionIndex);
                }
            }
        }

        /// <summary>
        /// Shows the order id when the order is an IEntity, otherwise its own text or "null", and
        /// gives only the item count.
        /// </summary>
        public override string ToString() {
            return $"{GetType().Name}: Comment=\"{Comment}\", WriteoffOptions=\"{WriteoffOptions}\", Order=\"{(Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null"}\", OrderItems within {(OrderItems == null ? "null" : OrderItems.Count.ToString())} items";
        }
    }
}

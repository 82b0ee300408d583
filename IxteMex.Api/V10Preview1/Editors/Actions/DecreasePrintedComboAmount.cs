/*
 * Decreases the amount of a combo whose items have already been printed, as one action in an edit
 * session. The session drives it in stages: the stub check, then the argument pre-check on the raw
 * API stubs, then WriteChanges, which resolves the real order and combo, validates them against
 * the server state and calls Apply. Apply lowers the combo amount, splits the surplus off each
 * combo item and deletes that surplus as printed items under the given write-off options. A
 * deletion service cheque is printed before the surplus is deleted.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Exceptions;
using Brarovo.Framework.External.Common.Orders.Bills.Discount;
using Brarovo.Framework.ServerFramework.Logging;
using Brarovo.Framework.Utility;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Delivery;
using IxteMex.Api.Data.Options;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;
using IxteMex.Localization;
using IxteMex.Localization.Resources;
using IxteMex.Api.Print;
using OrderCombo = IxteMex.Api.V10Preview1.Data.Orders.OrderCombo;
using Brarovo.Data.Cl.Orders.Orders.Bills;
using IxteMex.Api.V10.Data.Orders;
using Brarovo.Framework.External.Common;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IEntity = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity;
using OrderItemStatus = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.OrderItemStatus;


#nullable enable
namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    // Implementation is created automatically
    [Serializable]
    internal sealed class DecreasePrintedComboAmount : Editors.IEditActionBase
    {

        /// <summary>
        /// Order of steps matters: the combo amount is set and the items are split first, so
        /// deletion only ever receives the split-off surplus, and the external veto runs before any
        /// cheque is printed or item deleted.
        /// </summary>
        private static void Apply(Int32 newAmount, WriteoffOptions writeoffOptions, Brarovo.CashServer.Services.Data.Orders.IOrderCombo combo, IBaseOrderBuilder order, SessionContext context)
        {
            // Single throws unless exactly one combo in the order matches the id.
            IOrderComboBuilder existingCombo = order.Combos.Single(c => c.Id.Equals(combo.Id));
            List<IRootOrderItemBuilder> comboItems = order.Items.Where(i => existingCombo.OrderRootItemsByGroups.Values.Any(c => c == i.Id)).ToList();
            existingCombo.Amount = newAmount;
            List<ICookingOrderItemBuilder> deletedComboItems = new List<ICookingOrderItemBuilder>();
            // Each item is split by its current amount minus the new amount, e.g. amount 3 and
            // newAmount 1 splits off 2; the part returned by the split is what gets printed and
            // deleted below.
            foreach (ICookingOrderItemBuilder item in comboItems.Select(i => i as ICookingOrderItemBuilder))
            {
                deletedComboItems.Add(ServiceFactory.Instance.Orders.SplitCookingItem(order, item, item.GetAmount() - newAmount));
            }
            // The order's waiter is used when set, otherwise the session user.
            Brarovo.CashServer.Services.Data.IUser waiter = order.Waiter ?? context.User;
            Brarovo.CashServer.Services.Data.IRemovalType removalType = ServiceFactory.Instance.ServerEntities.Get<Brarovo.CashServer.Services.Data.IRemovalType>(writeoffOptions.RemovalType.Id);
            // The initiator stays null when the write-off options name no user.
            Brarovo.CashServer.Services.Data.IUser initiator = writeoffOptions.User != null ? EditSessionWriter.GetUser(writeoffOptions.User) : null;
            EditSessionWriter.CheckWriteoffOptions("Decreasing amount of combo", writeoffOptions, removalType, initiator);
            IOrderDeletionMethod deletionMethod = EditSessionWriter.CreateDeletionMethod("Decreasing amount of combo", writeoffOptions, removalType, initiator, waiter);
            try
            {
                // Extensions may veto the deletion; the veto is rethrown as an
                // EntityUsingException naming every affected item, before anything is printed or
                // deleted.
                ServiceFactory.Instance.ApiExtensions.ActionOnBeforeDeletePrintedItem(order, deletedComboItems.Select(i => i.Id).ToList(), deletionMethod, context.User);
            }
            catch (DeleteOperationException ex)
            {
                throw new EntityUsingException(order.Id,
                    "Cannot delete “" + deletedComboItems.Select(i => i.GetName()).Join(", ") + "”. " + ex.Message);
            }

            // The kitchen cheque reason combines the removal type name with the deletion comment.
            string deletionReason = string.Format(OrderScreenLocalResources.KitchenChequeDeletionReasonFormat, removalType.Name, deletionMethod.Comment);
            PrintManager.Instance.PrintProductsDeletedServiceCheque(order, deletedComboItems, deletionReason, ServiceFactory.Instance.Orders.CreatePrinterCounter(order));
            ServiceFactory.Instance.Orders.DeletePrintedRootItems(order, deletedComboItems, deletionMethod,
                context.User, context.AuthData, deletionMethod.RemovalType.Name, decimal.Zero, null,
                deletionMethod.Comment, LockedObjectsTokenExtensions.Empty);
            
            // When the bill was cancelled without confirmation, the confirmed result sums are
            // recalculated to reflect the smaller order.
            if (order.BillCancelledWithoutConfirmation)
            {
                ServiceFactory.Instance.Orders.RecalculateConfirmedResultSums(order);
            }
        }

        /// <summary>
        /// Target combo amount; the pre-check requires it to be at least 1 and strictly below the
        /// current amount.
        /// </summary>
        public int NewAmount { get; set; }

        /// <summary>
        /// Removal type, comment and optional initiating user used for the write-off; required.
        /// </summary>
        public WriteoffOptions WriteoffOptions { get; set; }

        public IOrderComboStub Combo { get; set; }

        public IOrderStub Order { get; set; }

        String Editors.IEditActionBase.Description { get { return GetType().Name; } }

        /// <summary>
        /// Only the order is locked, and only when it is set; the combo is not listed separately.
        /// </summary>
        IEnumerable<Guid> Editors.IEditActionBase.GetLockableEntitiesIds() 
        {
            IEntity entity;
            if ((entity = Order) != null)
            {
                yield return entity.Id;
            }
        }

        /// <summary>
        /// Decreasing a printed combo deletes printed items, so the matching permission is
        /// demanded.
        /// </summary>
        IEnumerable<Permission> Editors.IEditActionBase.GetRequiredPermissions() 
        {
            yield return Permission.CAN_DELETE_PRINTED;
        }

        /// <summary>
        /// Null checks run first so the value checks below can dereference the stubs.
        /// </summary>
        void Editors.IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (WriteoffOptions == null)
            {
                throw new ArgumentNullException("DecreasePrintedComboAmount.WriteoffOptions");
            }
            if (Combo == null)
            {
                throw new ArgumentNullException("DecreasePrintedComboAmount.Combo");
            }
            if (Order == null)
            {
                throw new ArgumentNullException("DecreasePrintedComboAmount.Order");
            }
            PreCheckArguments(NewAmount, WriteoffOptions, Combo, Order);
        }

        private void PreCheckArguments([AutoGenerated] int newAmount, [AutoGenerated] WriteoffOptions writeoffOptions, [AutoGenerated] IOrderComboStub combo, [AutoGenerated] IOrderStub order)
        {
            // Since the amount is an integer, this rejects zero and negatives: 0 fails, 1 passes.
            if (newAmount < 0.001m)
            {
                throw new ConstraintViolationException("Combo amount {0} is too small, it cannot be less than {1}.", newAmount, 0.001m);
            }
            // The new amount must be strictly smaller than the combo's current amount, e.g. with a
            // current amount of 3, a new amount of 3 fails and 2 passes.
            if (newAmount >= ((IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderCombo)combo).Amount)
            {
                throw new ConstraintViolationException("Combo new amount {0} must be less than current", newAmount);
            }
        }

        /// <summary>
        /// Server-side validation against the resolved order, run in WriteChanges before Apply: the
        /// order must be new, accessible to the user and contain the combo.
        /// </summary>
        private void CheckArguments([AutoGenerated] int newAmount, [AutoGenerated] WriteoffOptions writeoffOptions, [AutoGenerated] Brarovo.CashServer.Services.Data.Orders.IOrderCombo combo, [AutoGenerated] IBaseOrderBuilder order, SessionContext context)
        {
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);
            EditSessionWriter.CheckOrderContainsCombo(combo, order);
            // Combo items are found by matching order item ids against the combo's
            // group-to-root-item map.
            List<IRootOrderItemBuilder> comboItems = order.Items
                .Where(i => combo.OrderRootItemsByGroups.Values.Any(c => c == i.Id)).ToList();
            // A deleted item would make the split and deletion inconsistent, so the combo must be
            // updated first.
            if (comboItems.Any(i => i.IsDeleted()))
            {
                throw new ConstraintViolationException("Combo contains deleted item. Update combo firstly, then repeat current operation");
            }

            // Items still in Added status have not been printed; this action handles only printed
            // combos.
            if (comboItems.Any(i => i.CalculateOrderItemStatus() == OrderItemStatus.Added))
            {
                throw new ConstraintViolationException("Combo ″{0}″ ({1}) is in ″{2}″ status. Combo`s amount can be decreased only for printed combo.",
                    combo.Name, combo.Id, OrderItemStatus.Added);
            }

            // Compares enum values numerically, so any state ordered at or after Served blocks the
            // decrease.
            if (comboItems.Any(i => (int) i.CalculateItemState(order.Status) >= (int) OrderProductState.Served))
            {
                throw new ConstraintViolationException("Can`t decrease amount for combo items with status {0} or higher.", OrderProductState.Served);
            }
            EditSessionWriter.CheckBillCancelledWithoutConfirmationAndResultSums(order, context.User);
        }

        /// <summary>
        /// Resolves the order from entities created earlier in the session or the cached entities,
        /// then the combo either from created entities or by converting the stub against that
        /// order.
        /// </summary>
        void Editors.IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, Object> createdEntities, IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
        {
            int newAmount = NewAmount;
            WriteoffOptions writeoffOptions = WriteoffOptions;
            IBaseOrderBuilder order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, Order);
            Brarovo.CashServer.Services.Data.Orders.IOrderCombo combo = EditSessionWriter.GetOrderCombo(createdEntities, Combo, () => EditSessionWriter.ConvertOrderCombo(Combo, order));
            // Validation runs on the resolved builders before any change is made to the order.
            CheckArguments(newAmount, writeoffOptions, combo, order, context);
            Apply(newAmount, writeoffOptions, combo, order, context);
            // Registers the order as changed in the session cache after the edit.
            context.CachedEntities.AddChangedOrder(order);
        }


        /// <summary>
        /// A combo given as a new-entity stub is validated against the session and action index;
        /// the order is checked either as a new stub or as an existing order entity.
        /// </summary>
        void Editors.IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            INewEntityStub newEntityStub;
            if ((newEntityStub = Combo as INewEntityStub) != null)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)newEntityStub, sessionNumber, actionIndex);
            }
            if ((newEntityStub = Order as INewEntityStub) != null)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)newEntityStub, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
        }

        /// <summary>
        /// Stubs are shown by entity id when they are entities, otherwise by their own string, or
        /// "null".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: NewAmount=\"{1}\", WriteoffOptions=\"{2}\", Combo=\"{3}\", Order=\"{4}\"", GetType().Name, NewAmount, WriteoffOptions, (object)((object)Combo as IEntity)?.Id.ToString() ?? ((object)Combo)?.ToString() ?? "null", (object)((object)Order as IEntity)?.Id.ToString() ?? ((object)Order)?.ToString() ?? "null");
        }
    }
}

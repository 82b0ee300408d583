/*
 * Implements an edit-session action that reassigns one root order item to a different guest of the
 * same order. PreCheckArguments null-checks the stubs held in the three properties, and
 * CheckEntityStubs validates them. WriteChanges then resolves them to builder objects, runs
 * CheckArguments and hands the move to the orders service. The order is resolved first because the
 * item and guest conversions work against it, and after the move the order is registered as
 * changed in the session cache.
 */
namespace IxteMex.Api.V10.Editors.Actions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics.CodeAnalysis;

    using Data.Orders;
    using Extensions;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using Brarovo.Framework.Data;
    using Brarovo.CashServer.Services.EntityBuilders;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using IxteMex.Api.Editors;
    using IxteMex.Api.Editors.Stubs;
    using IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.UI;

    using IEntity = IxteMex.Api.Data.Common.IEntity;
    using IApiOrderGuestItemEntity = IxteMex.Api.Data.Orders.OrderGuestItem;

    [Serializable]
    sealed class MoveOrderItemToAnotherGuest : IEditActionBase
    {
        /// <summary>
        /// Item to move: either a new-entity stub, which CheckEntityStubs checks against the
        /// session and action index, or a stub of an existing item.
        /// </summary>
        public IOrderRootItemStub Product { get; set; }
        public IOrderGuestItemStub DestinationGuest { get; set; }
        public IOrderStub Order { get; set; }

        #region IEditActionBase members

        /// <summary>
        /// Reports the runtime type name, so the description reads "MoveOrderItemToAnotherGuest".
        /// </summary>
        string IEditActionBase.Description { get { return this.GetType().Name; } }

        /// <summary>
        /// Lazy iterator that yields the order's Id only when the order stub implements IEntity,
        /// otherwise nothing; the item and guest are never listed for locking.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            if (Order is IEntity entity)
            {
                yield return entity.Id;
            }
        }

        /// <summary>
        /// No permissions are demanded up front; order access is checked later in CheckArguments
        /// against the session user.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// Checks run in declaration order, so when several are missing only Product is reported,
        /// with a parameter name of the form "MoveOrderItemToAnotherGuest.Product".
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Product == null)
            {
                throw new ArgumentNullException(nameof(MoveOrderItemToAnotherGuest) + ".Product");
            }
            if (DestinationGuest == null)
            {
                throw new ArgumentNullException(nameof(MoveOrderItemToAnotherGuest) + ".DestinationGuest");
            }
            if (Order == null)
            {
                throw new ArgumentNullException(nameof(MoveOrderItemToAnotherGuest) + ".Order");
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<Int32, Object> createdEntities, IDictionary<Int32, IActionResult> actionNumbersToCreatedApiEntities, Int32 i)
        {
            // The order must be resolved first, because the item and guest conversion lambdas
            // below capture it and build their builders against this order.
            var order = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, this.Order);
            var product = EditSessionWriter.GetOrderRootItem(createdEntities, this.Product, () => EditSessionWriter.ConvertOrderRootItem(this.Product, order));
            var destinationGuest = EditSessionWriter.GetOrderGuestItem(createdEntities, this.DestinationGuest, () => EditSessionWriter.ConvertOrderGuestItem(this.DestinationGuest, order));

            // Validation runs after resolution and before the move, so any failed check throws
            // before the orders service is called.
            this.CheckArguments(product, destinationGuest, order, context);
            Apply(product, destinationGuest, order, context);

            // Reached only when Apply returns; an exception above leaves the order unregistered in
            // the cache.
            context.CachedEntities.AddChangedOrder(order);
        }

        /// <summary>
        /// Product and guest are checked only when they are new-entity stubs, while the order is
        /// always checked, either as a new stub or as an existing order entity.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex)
        {
            if (Product is INewEntityStub newEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)newEntityStub, sessionNumber, actionIndex);
            }

            if (DestinationGuest is INewEntityStub newEntityStub2)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)newEntityStub2, sessionNumber, actionIndex);
            }

            if (Order is INewEntityStub newEntityStub3)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)newEntityStub3, sessionNumber, actionIndex);
            }
            else
            {
                EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(Order);
            }
        }

        #endregion

        static void Apply(IRootOrderItemBuilder orderItem, IBaseOrderGuest destinationGuest, IBaseOrderBuilder order, SessionContext context)
        {
            ServiceFactory.Instance.Orders.MoveOrderItemToAnotherGuest(order, orderItem, destinationGuest);
        }

        void CheckArguments(
        [AutoGenerated] [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPub" +
                                                             "licMethods", MessageId = "0",
        Justification = "Checked in CheckArguments method")]
        IRootOrderItemBuilder product,
        [AutoGenerated] [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPub" +
                                                             "licMethods", MessageId = "1",
        Justification = "Checked in CheckArguments method")]
        IBaseOrderGuest destinationGuest,
        [AutoGenerated] [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPub" +
                                                             "licMethods", MessageId = "2",
        Justification = "Checked in CheckArguments method")]
        IBaseOrderBuilder order, SessionContext context)
        {
            // The order must be in the new status and accessible to the session user before guest
            // membership is considered.
            EditSessionWriter.CheckOrderStatusIsNew(order.Status);
            EditSessionWriter.CheckOrderAccessPermissions(order, context.User);

            if (!order.Guests.Contains(destinationGuest))
            {
                throw new ArgumentException($@"Order №{order.Number} ({order.Id}) doesn't contain guest “{destinationGuest.Name}” ({destinationGuest.Id}).",
                    nameof(destinationGuest));
            }
            // A move to the guest the item already has is rejected rather than treated as a no-op.
            if (product.GuestId == destinationGuest.Id)
            {
                throw new EntityUsingException(product.Id, $"The order item product has already been assigned to the specified guest.");
            }

            // Items in a combo cannot be moved singly; the message points to the bulk action that
            // moves all combo items together.
            var combo = product.TryGetCombo(order);
            if (combo != null)
            {
                throw new InvalidOperationException($"Item ({product.Id}) is a part of combo “{combo.Name}” ({combo.Id}) and cannot be moved to another guest using API. Use MoveOrderItemsToAnotherGuest to move all combo items at once.");
            }
        }

        /// <summary>
        /// Each stub is shown by its Id when it implements IEntity, otherwise by its own ToString,
        /// or "null"; e.g. a null Order gives Order="null".
        /// </summary>
        public override string ToString()
        {
            return GetType().Name
                + ": Product=\"" + ((Product as IEntity)?.Id.ToString() ?? Product?.ToString() ?? "null")
                + "\", DestinationGuest=\"" + ((DestinationGuest as IEntity)?.Id.ToString() ?? DestinationGuest?.ToString() ?? "null")
                + "\", Order=\"" + ((Order as IEntity)?.Id.ToString() ?? Order?.ToString() ?? "null")
                + "\"";
        }
    }
}

/*
 * Edit action that puts a caller-supplied decimal price on one product item of an order by handing
 * it to the order service. PreCheckArguments and CheckEntityStubs look only at the stubs.
 * WriteChanges resolves the order stub and then the item stub into builders, runs the data checks
 * in CheckArguments, applies the price and records the order as changed. The order is resolved
 * first because the item's fallback conversion uses it.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Editors;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using Brarovo.Localization;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class SetOpenPrice : IEditActionBase
    {
        string IEditActionBase.Description => GetType().Name;
            
        public decimal OpenPrice { get; set; }

        public IOrderProductItemStub ProductOrderItem { get; set; }
        
        public IOrderStub SourceOrder { get; set; }

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            // Only an order stub that is an IEntity contributes its id for locking; any other stub
            // yields an empty sequence.
            if (SourceOrder is IEntity sourceOrderWithId)
            {
                yield return sourceOrderWithId.Id;
            }
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            // No separate permissions are demanded; the user's access to the order is checked
            // later in CheckArguments.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (ProductOrderItem == null)
            {
                // The parameter name is qualified with the action name, giving
                // "SetOpenPrice.ProductOrderItem", so the failing action can be identified.
                throw new ArgumentNullException(nameof(SetOpenPrice) + "." + nameof(ProductOrderItem));
            }

            if (SourceOrder == null)
            {
                throw new ArgumentNullException(nameof(SetOpenPrice) + "." + nameof(SourceOrder));
            }
        }

        private void CheckArguments([NotNull] decimal openPrice, [NotNull] IProductOrderItemBuilder productOrderItem,
            [NotNull] IBaseOrderBuilder sourceOrder, SessionContext context)
        {
            if (productOrderItem == null)
            {
                throw new ArgumentNullException(nameof(productOrderItem));
            }

            // Three item-level rules follow, in order: the item must allow an open price, must not
            // be deleted, and its product must not be a modifier.
            if (!productOrderItem.CanSetOpenPrice)
            {
                throw new ConstraintViolationException(
                    $"Order item '{productOrderItem.GetName()}' ({productOrderItem.Dish.Id}) doesn't support open price.");
            }

            if (productOrderItem.IsDeleted())
            {
                throw new ConstraintViolationException(
                    $"Order item '{productOrderItem.GetName()}' ({productOrderItem.Id}) has already been deleted from order.");
            }

            if (productOrderItem.Dish.Type == ProductType.MODIFIER)
            {
                throw new ConstraintViolationException(
                    $"Order item product '{productOrderItem.GetName()}' ({productOrderItem.Dish.Id}) with type '{productOrderItem.Dish.Type}' doesn't support open price.");
            }

            // Rules on the price value itself are left to the shared writer; then the order must
            // still have new status and the session user must have access to it.
            EditSessionWriter.CheckOpenPrice(productOrderItem, openPrice);
            EditSessionWriter.CheckOrderStatusIsNew(sourceOrder.Status);
            EditSessionWriter.CheckOrderAccessPermissions(sourceOrder, context.User);
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var newOpenPrice = OpenPrice;
            var sourceOrder = EditSessionWriter.GetOrder(createdEntities, context.CachedEntities, SourceOrder);
            // The converter is passed as a delegate that uses the resolved sourceOrder, so the
            // order must be looked up before the item.
            var productOrderItem = EditSessionWriter.GetOrderProductItem(createdEntities, ProductOrderItem,
                () => EditSessionWriter.ConvertOrderProductItem(ProductOrderItem, sourceOrder));
            // Checks run on the resolved builders rather than on the stubs, so they see the
            // current item and order state.
            CheckArguments(newOpenPrice, productOrderItem, sourceOrder, context);
            Apply(newOpenPrice, productOrderItem, sourceOrder, context);
            // Registered after Apply so the order in the session cache is marked as changed.
            context.CachedEntities.AddChangedOrder(sourceOrder);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            // A new item stub is checked against this session and action index; an existing item
            // stub gets no check here, while the order stub is checked in both cases.
            if (ProductOrderItem is INewEntityStub)
            {
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)ProductOrderItem, sessionNumber, actionIndex);
            }

            switch (SourceOrder)
            {
                case INewEntityStub _:
                    EditSessionWriter.CheckNewEntityStub((NewEntityStub)SourceOrder, sessionNumber, actionIndex);
                    break;
                default:
                    EditSessionWriter.CheckExistingEntityStub<IBaseOrderEntity>(SourceOrder);
                    break;
            }
        }

        /// <summary>
        /// Returns string representation of current object for debug purpose
        /// </summary>
        public override string ToString()
        {
            // Entities print as their Id, other stubs through their own ToString, and a missing
            // value as "null".
            return $"{GetType().Name}: OpenPrice=\"{OpenPrice}\"" +
                $", ProductOrderItem=\"{(ProductOrderItem as IEntity)?.Id.ToString() ?? ProductOrderItem?.ToString() ?? "null"}\"" +
                $", SourceOrder=\"{(SourceOrder as IEntity)?.Id.ToString() ?? SourceOrder?.ToString() ?? "null"}\"";
        }

        private static void Apply(decimal openPrice, IProductOrderItemBuilder orderItem, IBaseOrderBuilder sourceOrder, SessionContext context)
        {
            // The price change itself is done by the order service on the item builder.
            ServiceFactory.Instance.Orders.SetOpenPrice(openPrice, orderItem);
        }
    }
}

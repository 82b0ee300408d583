/*
 * Drives the cooked-products popup and marks a clicked product as served. The popup closes when
 * the model reports that no products are left, when a non-null user becomes current, or on the
 * hide event. A click goes first to any custom serving handler. If none takes it and nobody is
 * logged in, a permission or card-roll check stands in for the user. The order entity is then
 * locked, rebuilt with the item's serve time, saved under that lock and announced through
 * FireDishServed.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Задаёт логику поведения попапа с приготовленными блюдами
    /// </summary>
    internal sealed class CookedProductsPopupController : PopupController
    {
        readonly ICookedProductsModel cookedProductsModel;

        public CookedProductsPopupController([NotNull] ICookedProductsModel cookedProductsModel, IPopup control) : base(control)
        {
            if (cookedProductsModel == null)
                throw new ArgumentNullException(nameof(cookedProductsModel));

            this.cookedProductsModel = cookedProductsModel;
            AddDisposable(cookedProductsModel.CookedProductsCountBecomeZero.Subscribe(_ => ClosePopup()));
            // Only a switch to a non-null user closes the popup; a change to no user does not.
            AddDisposable(ModelFactory.ActiveSession.CurrentUserChanged.Where(user => user != null).Subscribe(_ => ClosePopup()));
            Events.CookedProductClick += Events_CookedProductClick;
            Events.CookedProductsPopupHide += Events_CookedProductsPopupHide;
        }

        private void Events_CookedProductClick([NotNull] object sender, [NotNull] ModelEventArgs<ICookedProductModel> e)
        {
            var cookedProduct = e.Model;
            var orderModel = cookedProduct.Order;

            // A subscriber that sets Handled takes over serving entirely, and the default path
            // below is skipped.
            if (TryMarkProductAsServedUsingCustomHandler(orderModel.Id, cookedProduct.OrderItemId))
                return;

            if (CurrentUser == null)
            {
                var orderWaiter = orderModel.Waiter.User;
                // Without a current user, the dialog accepts someone with CAN_ACCESS_OTHERS_TABLES
                // or the order's waiter; a null result means it was cancelled, so nothing is
                // served.
                if (MessageBox.ShowRollUpForPermissionCheckOrAllowedUser(new[] { Permission.CAN_ACCESS_OTHERS_TABLES}, PermissionsCheckMode.Any, orderWaiter, UserType.EMPLOYEE,
                    OrderScreenLocalResources.ProductServed, string.Format(OrderScreenLocalResources.CardRollToServeProductFormat, cookedProduct.Name, orderModel.Waiter.Name)) == null)
                    return;

                // The product may have left the visible list while the dialog was open, so it is
                // checked again.
                if (!cookedProductsModel.VisibleCookedProducts.Contains(cookedProduct))
                    return;
            }

            var order = Services.FrontEntities.Get<IBaseOrderEntity>(orderModel.Id); //Не модель ордера т.к. тут может быть проблема.
            using (var orderLock = order.GetNewLock())
            {
                // If the lock is not obtained, the click is ignored without any message.
                if (orderLock.IsSuccessLock)
                {
                    var builder = order.CreateBuilder();
                    // Single throws unless exactly one builder item has the cooked product's
                    // OrderItemId.
                    var cookingItem = (ICookingOrderItemBuilder)builder.Items.Single(i => i.Id == cookedProduct.OrderItemId);
                    var servingTime = DateTime.Now;
                    // An already served product is left untouched; returning inside the using
                    // block still releases the lock.
                    if (cookedProduct.State == OrderProductState.Served)
                        return;
                    Services.Orders.SetServeTime(cookingItem, servingTime, true);
                    var modifiedOrder = builder.ToBaseOrder();
                    // Saved with the objects held by the lock; the served event fires only after
                    // the save.
                    modifiedOrder.Save(orderLock.LockedObjects);
                    Services.FrontEvents.FireDishServed(modifiedOrder, cookingItem);
                }
            }
        }

        static bool TryMarkProductAsServedUsingCustomHandler(Guid orderId, Guid cookedItemId)
        {
            // Raised with a null sender; the args carry the order and item ids and return whatever
            // Handled value a subscriber set.
            var args = new CookedProductServingEventArgs(orderId, cookedItemId);
            Events.OnCookedProductServing(null, args);
            return args.Handled;
        }

        private void Events_CookedProductsPopupHide([NotNull] object sender, [NotNull] System.Windows.RoutedEventArgs e)
        {
            ClosePopup();
        }
        void OnCookedProductsCountBecomeZero(Unit _)
        {
            ClosePopup();
        }
        void OnCurrentUserChanged(IUser? _)
        {
            ClosePopup();
        }
    }
}

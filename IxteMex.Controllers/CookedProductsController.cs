/*
 * Tracks whether the cooked-products popup is open and decides when the popup or its notification
 * may appear, using the shared cooked-products model from ModelFactory. NotifyPopupOpened and
 * NotifyPopupClosed must be called in turn, and the flag they keep feeds CanShowPopup and
 * IsPopupHidden. The handlers switch the model's notification flag and ask ViewManager to show the
 * popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using JetBrains.Annotations;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Задаёт логику открытия попапа с приготовленными блюдами
    /// </summary>
    internal sealed class CookedProductsController : Controller, ICookedProductsController
    {
        /// <summary>
        /// Changed only through NotifyPopupOpened and NotifyPopupClosed, which throw on a repeated
        /// open or a repeated close.
        /// </summary>
        bool isPopupVisible;

        static ICookedProductsModel Model => ModelFactory.CookedProducts;

        static void CurrentUserChanged(IUser? currentUser)
        {
            // With no user, the notification is cleared and the popup is shown through the UI
            // dispatcher instead.
            if (currentUser == null)
            {
                Model.ShowCookedProductsNotification = false;
                UiDispatcher.ExecuteAsync(ViewManager.ShowCookedProductsPopup);
                return;
            }

            // With a user, the notification is raised only when products are visible; an empty
            // list leaves the flag as it was.
            if (Model.VisibleCookedProducts.Count > 0)
                Model.ShowCookedProductsNotification = true;
        }

        private void Events_CookedProductsPopupShow([NotNull] object sender, [NotNull] System.Windows.RoutedEventArgs routedEventArgs)
        {
            // Opening needs a logged-in user and at least one visible product, otherwise it throws
            // rather than show an empty popup.
            if (CurrentUser == null)
                throw new InvalidOperationException("Current user is null");
            if (Model.VisibleCookedProducts.Count == 0)
                throw new InvalidOperationException("Visible cooked products collection is empty");

            Model.ShowCookedProductsNotification = false;
            ViewManager.ShowCookedProductsPopup();
        }

        private void Events_CookedProductsNotificationClose([NotNull] object sender, [NotNull] System.Windows.RoutedEventArgs routedEventArgs)
        {
            Model.ShowCookedProductsNotification = false;
        }

        public void NotifyPopupOpened()
        {
            if (isPopupVisible)
                throw new InvalidOperationException();
            isPopupVisible = true;
        }
        public void NotifyPopupClosed()
        {
            if (!isPopupVisible)
                throw new InvalidOperationException();
            isPopupVisible = false;
        }

        /// <summary>
        /// False while the popup is already open or when no products are visible.
        /// </summary>
        public bool CanShowPopup => !isPopupVisible && Model.VisibleCookedProducts.Count > 0;

        static IEnumerable<IReadyOrderItem?> GetReadyOrderItemsRemovedFrom(IBaseOrder order)
        {
            // Yields the order's ready items whose OrderItemId is not among the order's included
            // item ids; the included items are fetched again for each ready item, and only when
            // the result is enumerated.
            return Services.ReadyOrderItems
                .GetByOrderId(order.Id)
                .Where(roi => !Services.Orders.GetIncludedItems(order).Select(oi => oi.Id).Contains(roi.OrderItemId));
        }

        bool IsPopupHidden(Unit _)
        {
            return !isPopupVisible;
        }
    }
}

/*
 * Base class for order-list controllers. It requires a non-null orders model and provides
 * routed-event handlers that switch through ViewManager to the closed, open or preliminary orders
 * screen or to the documents screen, each passing false.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers.CurrentOrders
{
    public abstract class BaseCurrentOrdersController : Controller
    {
        private readonly IBaseCurrentOrdersModel model;

        protected BaseCurrentOrdersController(IBaseCurrentOrdersModel model)
        {
            // A null model fails at construction instead of later in a derived controller.
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            this.model = model;
        }

        /// <summary>
        /// The handlers have the routed-event signature so they can be attached to events directly;
        /// sender and arguments are not read.
        /// </summary>
        protected void SwitchToClosedOrders(object sender, RoutedEventArgs e)
        {
            ViewManager.NavigateToClosedOrders(false);
        }

        protected void SwitchToOpenOrders(object sender, RoutedEventArgs e)
        {
            ViewManager.NavigateToCurrentOrdersScreen(false);
        }

        protected void SwitchToPreliminaryOrders(object sender, RoutedEventArgs e)
        {
            ViewManager.NavigateToPreliminaryOrders(false);
        }
        
        protected void SwitchToDocuments(object sender, RoutedEventArgs e)
        {
            ViewManager.NavigateToDocuments(false);
        }
    }
}

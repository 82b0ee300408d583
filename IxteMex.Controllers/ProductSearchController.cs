/*
 * Handles product search events outside the popup: the all-filters request and mouse or touch
 * holds on a result item. Each handler forwards to ProductSearchHelper, passing either the model
 * or the item's product and ViewManager. This is the same logic ProductSearchPopupController uses
 * for these events, without selection or closing.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Controllers
{
    internal sealed class ProductSearchController : Controller
    {
        private readonly IProductSearchModel model;

        public ProductSearchController(IProductSearchModel model, IInputObservable inputEvents)
        {
            // Both arguments are rejected when null, even though only the model is stored.
            if (model == null)
                throw new ArgumentNullException("model");
            if (inputEvents == null)
                throw new ArgumentNullException("inputEvents");

            this.model = model;

            // The handlers attach to the shared Events object in the constructor and are not
            // detached in this class.
            Events.ProductSearchMouseHold += ProductSearchMouseHold;
            Events.ProductSearchTouchHold += ProductSearchTouchHold;
            Events.ProductSearchAllFilters += Events_ProductSearchAllFilters;
        }

        private void Events_ProductSearchAllFilters(object sender, RoutedEventArgs e)
        {
            ProductSearchHelper.OnProductSearchAllFilters(model);
        }

        private void ProductSearchMouseHold(object sender, ModelEventArgs<IProductItemSearchModel> e)
        {
            ProductSearchHelper.OnProductSearchMouseHold(sender, e.Model.Product, ViewManager);
        }

        private void ProductSearchTouchHold(object sender, ModelEventArgs<IProductItemSearchModel> e)
        {
            ProductSearchHelper.OnProductSearchTouchHold(sender, e.Model.Product, ViewManager, e.OriginalEventArgs);
        }
    }
}

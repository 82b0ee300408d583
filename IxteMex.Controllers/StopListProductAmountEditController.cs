/*
 * Handles a popup that edits how much of a product is on the stop list, either for the whole
 * product or for one size. The constructor subscribes four handlers to the static UI event hub.
 * Two of them step the model's selected size forward or back. The other two add or remove
 * stop-list entries through the stop-list service for the current user. Add and remove avoid
 * leaving the product with both a sizeless entry and sized entries, so each path first clears or
 * splits the other form. Both then call the model's CalcaulateOnAmountChanged.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Common;

namespace IxteMex.Controllers
{
    internal sealed class StopListProductAmountEditController : PopupController
    {
        public StopListProductAmountEditController(IPopup control) : base(control)
        {
        	IxteMex.Common.Ui.MvcFramework.Events.StopListProductAmountEditPopupAddToStopList += Events_StopListProductAmountEditPopupAddToStopList;
        	IxteMex.Common.Ui.MvcFramework.Events.StopListProductAmountEditPopupRemoveFromStopList += Events_StopListProductAmountEditPopupRemoveFromStopList;
            IxteMex.Common.Ui.MvcFramework.Events.StopListNextSize += EventsOnStopListNextSize;
            IxteMex.Common.Ui.MvcFramework.Events.StopListPreviousSize += EventsOnStopListPreviousSize;
        }
  
        private void EventsOnStopListPreviousSize(object sender, ModelEventArgs<IStopListProductAmountEditModel> modelEventArgs)
        {
            ChangeSize(modelEventArgs, false);
        }

        private void EventsOnStopListNextSize(object sender, ModelEventArgs<IStopListProductAmountEditModel> modelEventArgs)
        {
            ChangeSize(modelEventArgs, true);
        }

        private void Events_StopListProductAmountEditPopupRemoveFromStopList(object sender, ModelEventArgs<IStopListProductAmountEditModel> e)
        {
            RemoveFromStopList(e.Model);
        }

        private void Events_StopListProductAmountEditPopupAddToStopList(object sender, ModelEventArgs<IStopListProductAmountEditModel> e)
        {
            AddToStopList(e.Model);
        }

        /// <summary>
        /// Steps through AvailableProductSizes with a "no size" slot beyond both ends. With sizes
        /// [S, M, L], next from null gives S, next from L gives null, and previous from null gives
        /// L. An empty list, or a selection whose index comes back negative, also resets the
        /// selection to null.
        /// </summary>
        private static void ChangeSize(ModelEventArgs<IStopListProductAmountEditModel> modelEventArgs, bool isNext)
        {
            var model = modelEventArgs.Model;
            // The sizes are copied to an array once, so the lookup, bounds check and indexing
            // below all see the same sequence.
            var productSizes = model.AvailableProductSizes.ToArray();
            if (!productSizes.Any())
            {
                model.SelectedProductSize = null;
                return;
            }

            if (model.SelectedProductSize == null)
            {
                model.SelectedProductSize = isNext ? productSizes.First() : productSizes.Last();
                return;
            }

            var selectedIndex = productSizes.IndexOf(model.SelectedProductSize);
            if (selectedIndex < 0)
            {
                model.SelectedProductSize = null;
                return;
            }

            var newSelection = isNext ? selectedIndex + 1 : selectedIndex - 1;
            if (newSelection < 0 || newSelection >= productSizes.Length)
            {
                model.SelectedProductSize = null;
                return;
            }

            model.SelectedProductSize = productSizes[newSelection];
        }

        private void AddToStopList(IStopListProductAmountEditModel model)
        {
            var product = model.Product;
            var selectedSize = model.SelectedProductSize;
            // This is the amount stored for the product with no size; null means there is no
            // sizeless entry.
            var totalAmountWithoutSize = Services.StopList.GetAmount(product, null);
            if (selectedSize != null && totalAmountWithoutSize.HasValue)
            {
                // product haven't size but we have total amount. redistribute amount between product sizes
                Log.Info(string.Format("Removing product without size from stop list before re-adding with sizes from UI. User: '{0}' ({1})", CurrentUser?.Name, CurrentUser?.Id));
                Services.StopList.RemoveProductFromStopList(product, null, true);
                // Every size other than the selected one inherits the old total, and the selected
                // size is written below with the amount entered in the popup. Example: a sizeless
                // amount of 5, sizes S, M and L, M selected and 2 entered gives S=5, L=5 and M=2.
                var amountsForSizes = model.AvailableProductSizes
                    .Where(size => size.Id != selectedSize.Id)
                    .Select(size => (product, size, totalAmountWithoutSize.Value))
                    .ToArray();
                Services.StopList.SetProductsAmounts(amountsForSizes, CurrentUser);
            }
            else if (selectedSize == null)
            {
                // Adding without a size replaces any per-size entries for this product, so those
                // entries are collected from the current stop list and removed first.
                var unknownSizedItems = Services.StopList.GetStopList()
                    .Where(item => item.Key.Product.Id == product.Id && item.Key.ProductSize != null)
                    .Select(item => (item.Key.Product, item.Key.ProductSize))
                    .ToArray();
                if (unknownSizedItems.Length != 0)
                {
                    Log.Info(string.Format("Removing {0} sized product(s) from stop list before re-adding without size from UI. User: '{1}' ({2})", unknownSizedItems.Length, CurrentUser?.Name, CurrentUser?.Id));
                    Services.StopList.RemoveProductsFromStopList(unknownSizedItems);
                }
            }

            // This runs on every path; a null selectedSize writes the sizeless entry.
            Services.StopList.SetProductAmount(product, model.GetAmount(), CurrentUser, selectedSize);
            model.CalcaulateOnAmountChanged();
        }

        private void RemoveFromStopList(IStopListProductAmountEditModel model)
        {
            // deleting other sizes (in case user wants to delete, change amount and add back to stop list)
            var stopListService = Services.StopList;
            var product = model.Product;
            var selectedSize = model.SelectedProductSize;
            // With no size chosen, the whole product is removed: its sizeless entry and every
            // sized entry found in the current stop list.
            if (selectedSize == null)
            {
                // get all combinations of product and sizes
                var items = stopListService.GetStopList()
                    .Where(item => item.Key.Product.Id == product.Id)
                    .Select(item => (item.Key.Product, item.Key.ProductSize))
                    .ToArray();
                Log.Info(string.Format("Removing product from stop list from UI. User: '{0}' ({1})", CurrentUser?.Name, CurrentUser?.Id));
                stopListService.RemoveProductsFromStopList(items);
            }
            else
            {
                var amountWithoutSize = stopListService.GetAmount(product, null);
                var amountWithSize = stopListService.GetAmount(product, selectedSize);

                // Here only a sizeless entry covers the selected size, so it is split. Every other
                // size gets the old amount and the selected size is left out. Example: a sizeless
                // amount of 4, sizes S, M and L, with S selected, gives M=4 and L=4, and S has no
                // entry.
                if (amountWithoutSize.HasValue && !amountWithSize.HasValue)
                {
                    Log.Info(string.Format("Removing product without size from stop list before redistributing to other sizes from UI. User: '{0}' ({1})", CurrentUser?.Name, CurrentUser?.Id));
                    stopListService.RemoveProductFromStopList(product, null, true);
                    var amountsForSizes = model.AvailableProductSizes
                        .Where(size => size.Id != selectedSize.Id)
                        .Select(size => (product, size, amountWithoutSize.Value))
                        .ToArray();
                    stopListService.SetProductsAmounts(amountsForSizes, CurrentUser);
                }
                else
                {
                    Log.Info(string.Format("Removing product from stop list from UI. User: '{0}' ({1})", CurrentUser?.Name, CurrentUser?.Id));
                    // The selected size has its own entry, or the product has no sizeless entry,
                    // so only that one product-size pair is removed.
                    stopListService.RemoveProductFromStopList(product, selectedSize, true);
                }
            }

            model.CalcaulateOnAmountChanged();
        }
    }
}

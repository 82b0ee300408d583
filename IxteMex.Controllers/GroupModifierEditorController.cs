using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using UiDispatcher = Brarovo.Framework.Common.UiDispatcher;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Popup editing the parts of one group modifier of an order item. While it is open, scanned
    /// barcodes are matched only against the group's modifiers.
    /// </summary>
    internal sealed class GroupModifierEditorController : PopupController, IGroupModifierEditorController
    {
        private readonly IOrderItemGroupModifierProxy model;
        private readonly IBarcodeProductSearchController barcodeProductSearchController;
        private readonly Func<IEnumerable<IProductModel>> previousFilteredProducts;
        private readonly BarcodeProductSearchScope previousSearchScope;

        public GroupModifierEditorController(IOrderItemGroupModifierProxy model,
            IBarcodeProductSearchController barcodeProductSearchController, IPopup popup)
            : base(popup)
        {
            this.model = model ?? throw new ArgumentNullException(nameof(model));
            this.barcodeProductSearchController = barcodeProductSearchController;
            if (barcodeProductSearchController != null)
            {
                previousFilteredProducts = barcodeProductSearchController.GetFilteredProducts;
                previousSearchScope = barcodeProductSearchController.SearchScope;
                barcodeProductSearchController.GetFilteredProducts = () => model.Modifiers.Select(m => m.Product);
                barcodeProductSearchController.SearchScope = BarcodeProductSearchScope.Product;
            }

            Events.GroupModifierPartPlus += Events_GroupModifierPartPlus;
            Events.GroupModifierPartMinus += Events_GroupModifierPartMinus;
            Events.GroupModifierPartClean += Events_GroupModifierPartClean;
            Events.GroupModifierEditCancel += Events_GroupModifierEditCancel;
            Events.GroupModifierMouseHold += Events_GroupModifierMouseHold;
            Events.GroupModifierTouchHold += Events_GroupModifierTouchHold;
        }

        private bool IsOwnPart(IOrderItemChildModifierProxy part)
        {
            return part != null && model.Modifiers.Contains(part);
        }

        private void Events_GroupModifierPartPlus(object sender, ModelEventArgs<IOrderItemChildModifierProxy> e)
        {
            if (IsOwnPart(e.Model) && e.Model.CanAddOne)
                e.Model.Amount++;
        }

        private void Events_GroupModifierPartMinus(object sender, ModelEventArgs<IOrderItemChildModifierProxy> e)
        {
            if (IsOwnPart(e.Model) && e.Model.CanRemoveOne)
                e.Model.Amount--;
        }

        /// <summary>
        /// Takes every part of the group down to its minimum amount.
        /// </summary>
        private void Events_GroupModifierPartClean(object sender, ModelEventArgs<IOrderItemGroupModifierProxy> e)
        {
            if (e.Model != model)
                return;
            foreach (var part in model.Modifiers)
                part.Amount = part.MinAmount;
        }

        private void Events_GroupModifierEditCancel(object sender, ModelEventArgs<IOrderItemGroupModifierProxy> e)
        {
            if (e.Model == model)
                ClosePopup(DialogResult.Cancel);
        }

        /// <summary>
        /// Holding a part for a second shows the full information of its product.
        /// </summary>
        private void Events_GroupModifierMouseHold(object sender, ModelEventArgs<IOrderItemChildModifierProxy> e)
        {
            if (!IsOwnPart(e.Model))
                return;
            IxteMex.Common.Ui.Helpers.TapAndHoldHelper.MouseHold((FrameworkElement)sender, TimeSpan.FromSeconds(1))
                .ContinueWith(t =>
                {
                    if (t.Result)
                        UiDispatcher.Execute(() => ViewManager.ShowFullProductInfoPopup(e.Model.Product.BaseProduct));
                });
        }

        private void Events_GroupModifierTouchHold(object sender, ModelEventArgs<IOrderItemChildModifierProxy> e)
        {
            if (!IsOwnPart(e.Model))
                return;
            IxteMex.Common.Ui.Helpers.TapAndHoldHelper.TouchHold((FrameworkElement)sender, TimeSpan.FromSeconds(1), e.OriginalEventArgs)
                .ContinueWith(t =>
                {
                    if (t.Result)
                        UiDispatcher.Execute(() => ViewManager.ShowFullProductInfoPopup(e.Model.Product.BaseProduct));
                });
        }

        protected override void DisposeCore()
        {
            if (barcodeProductSearchController != null)
            {
                barcodeProductSearchController.GetFilteredProducts = previousFilteredProducts;
                barcodeProductSearchController.SearchScope = previousSearchScope;
            }
            base.DisposeCore();
        }
    }
}

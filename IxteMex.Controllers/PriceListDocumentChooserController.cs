/*
 * A chooser popup for price list documents. Clicking a button item makes it the model's selected
 * item. Pressing OK requires CAN_IGNORE_PRICE_SCHEDULE, and the popup then closes with the
 * authorizing user as its result.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class PriceListDocumentChooserController : PopupController
    {
        private readonly IChooserModel<IBasePriceListDocument> chooserModel;

        public PriceListDocumentChooserController(IChooserModel<IBasePriceListDocument> chooserModel, IPopup control)
            : base(control)
        {
            if (chooserModel == null)
                throw new ArgumentNullException(nameof(chooserModel));

            this.chooserModel = chooserModel;

            Events.PriceListDocumentChooserOk += Events_PriceListDocumentChooserOk;
            Events.PopupButtonItemClick += Events_PopupButtonItemClick;
        }

        private void Events_PriceListDocumentChooserOk(object sender, RoutedEventArgs routedEventArgs)
        {
            // If the permission prompt is cancelled, it gives null and the popup stays open with
            // the selection kept.
            var userToken = MessageBox.ShowCheckPermission(Permission.CAN_IGNORE_PRICE_SCHEDULE);
            if (userToken == null)
                return;

            // The popup's result is the authorizing user; the chosen document remains in
            // chooserModel.SelectedItem.
            ClosePopup(userToken.User);
        }

        private void Events_PopupButtonItemClick(object sender, ModelEventArgs<IButtonItemModel> e)
        {
            // The cast throws if the clicked item's model is not typed for IBasePriceListDocument.
            chooserModel.SelectedItem = (IButtonItemModel<IBasePriceListDocument>)e.Model;
        }
    }
}

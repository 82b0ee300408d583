/*
 * Applies the stop-list settings popup when its exit event fires, then closes the popup. The
 * constructor only rejects a null model and subscribes the handler; the handler works on the model
 * carried by the event. The two shift-clearing flags are written to the cash server config, which
 * is saved only if either flag differs. The hide-out-of-stock option is applied through
 * MainCashInfo behind a progress bar, and only when it differs from the stored front group
 * setting.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class StopListSettingsController : PopupController
    {
        public StopListSettingsController(IStopListSettingsModel stopListSettingsModel, IPopup popup) : base(popup)
        {
            if (stopListSettingsModel == null)
            {
                throw new ArgumentNullException("stopListSettingsModel");
            }

            Events.StopListSettingsExitClicked += Events_StopListSettingsExitClicked;
        }

        private void Events_StopListSettingsExitClicked(object sender, ModelEventArgs<IStopListSettingsModel> e)
        {
            // A null model throws before anything is saved, so the popup is not closed either.
            if (e.Model == null)
            {
                throw new ArgumentNullException("Model");
            }

            var isClearStopListOnClosingShifts = e.Model.IsClearStopListOnClosingShifts;
            var isClearStopListOnOpeningShifts = e.Model.IsClearStopListOnOpeningShifts;

            var globalConfig = Services.Config.CashServerConfig;
            // Save is skipped when both flags already match the config, so unchanged settings
            // cause no write.
            if (isClearStopListOnClosingShifts != globalConfig.ClearStopListOnClosingCashRegisterShifts || isClearStopListOnOpeningShifts != globalConfig.ClearStopListOnOpeningCashRegisterShifts)
            {
                globalConfig.ClearStopListOnClosingCashRegisterShifts = isClearStopListOnClosingShifts;
                globalConfig.ClearStopListOnOpeningCashRegisterShifts = isClearStopListOnOpeningShifts;
                globalConfig.Save();
            }
            var isHideProductsFromPosNeedToBeChanged = e.Model.IsHideOutOfStockItemsFromPos != Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontGroupSettings>().HideOutOfStockItemsFromPos;
            if (isHideProductsFromPosNeedToBeChanged)
            {
                var hideItems = e.Model.IsHideOutOfStockItemsFromPos;
                ViewManager.ExecuteWithProgressBar(() => Services.MainCashInfo.SetHideFromMenuProductsInStopList(hideItems), StopListLocalResources.SavingSettings);
            }

            ClosePopup();
        }
    }
}

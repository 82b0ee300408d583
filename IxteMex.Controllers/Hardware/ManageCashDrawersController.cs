/*
 * Edits the ordered cash drawer list of a cash register inside a popup. Adding offers only drawers
 * from the service that are not already listed and appends the choice. Removing drops the selected
 * holder and renumbers the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Hardware
{
    
    internal sealed class ManageCashDrawersController : PopupController
    {
        private readonly IManageCashDrawersModel model;

        public ManageCashDrawersController(IManageCashDrawersModel model, IPopup popup)
            : base ( popup )
        {
            this.model = model;

            Events.CashRegisterAddCashDrawer += EventsOnCashRegisterAddCashDrawer;
            Events.CashRegisterRemoveCashDrawer += EventsOnCashRegisterRemoveCashDrawer;
        }

        private void EventsOnCashRegisterAddCashDrawer(object sender, RoutedEventArgs args)
        {
            // The new holder is ranked after the last one, e.g. 3 when two drawers are listed.
            int nextRank = model.CashDrawers.Count + 1;
            var hasDefaultCashDrawer = model.CashDrawers.Any(c => c.CashDrawerDevice == null);
            var usedIds = model.CashDrawers.Where(c => c.CashDrawerDevice != null).Select(c => c.CashDrawerDevice.Id);
            // A record that is not a CashDrawerDevice becomes a holder with no device, which
            // stands for the default drawer. The filter keeps devices with an Id not already used,
            // and the deviceless entry only while the list has none. For example, a list holding
            // the default drawer and drawer 5 offers neither again.
            var cashDrawers = Services.Hardware.GetFreeCashDrawerDevices(model.CashRegister)
                .Select(record =>
                {
                    var device = record as CashDrawerDevice;
                    return device == null
                        ? new CashDrawerHolder {Rank = nextRank}
                        : new CashDrawerHolder {CashDrawerDevice = device, Rank = nextRank};
                })
                .Where(c => c.CashDrawerDevice?.Id != null && !usedIds.Contains(c.CashDrawerDevice.Id) ||
                    c.CashDrawerDevice == null && !hasDefaultCashDrawer)
                .ToList();
            var newCashDrawer = ViewManager.ShowChooserPopup(cashDrawers, CommonUILocalResources.ChooseCashDrawer);
            if (newCashDrawer.HasValue)
            {
                model.CashDrawers.Add(newCashDrawer.Value);
            }
        }


        private void EventsOnCashRegisterRemoveCashDrawer(object sender, RoutedEventArgs args)
        {
            // Removing rank 2 from ranks 1, 2, 3 leaves the remaining holders renumbered as 1 and
            // 2.
            model.CashDrawers.Remove(model.SelectedCashDrawerHolder);
            for (int i = 0; i < model.CashDrawers.Count; i++)
            {
                // Ranks must be 1-based and reflect the position in the list
                CashDrawerHolder hardwareDevice = model.CashDrawers[i];
                model.CashDrawers[i] = new CashDrawerHolder { Rank = i + 1, CashDrawerDevice = hardwareDevice.CashDrawerDevice };
            }
        }
    }
}

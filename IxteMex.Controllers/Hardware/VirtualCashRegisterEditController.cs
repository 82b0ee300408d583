/*
 * Edits a virtual cash register's printer, cash number and cash drawers, and saves it. Choosing a
 * printer lists the printers from the hardware service and copies the chosen device's friendly
 * name and the device itself into model.Printer. Save runs the name check and the cash-number
 * check, then Save, OnHardwareEditSave and close, in that order.
 */
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Hardware {
	internal sealed class VirtualCashRegisterEditController : HardwareEditControllerBase
	{
		private readonly IVirtualCashRegisterEditModel model;

		public VirtualCashRegisterEditController(IVirtualCashRegisterEditModel model, IPopup popup) : base(model, popup)
		{
			this.model = model;

			Events.CashRegisterEditCashNumber += EventsOnCashRegisterEditCashNumber;
			Events.CashRegisterEditCashDrawer += EventsOnCashRegisterEditCashDrawer;
			Events.CashRegisterEditPrinter += EventsOnCashRegisterEditPrinter;
			Events.CashRegisterEditSaveClick += EventsOnCashRegisterEditSaveClick;
		}

		private void EventsOnCashRegisterEditPrinter(object sender, RoutedEventArgs e)
		{
			// Every printer the hardware service returns is offered, and the chooser is shown with
			// an empty title.
			var devices = Controller.Services.Hardware.GetPrinters();
			Maybe<IAgentDevice> chosen = Controller.ViewManager.ShowChooserPopup(devices, string.Empty);
			if (chosen.HasValue)
			{
				// Name and device both come from the same chosen item. The cast requires the
				// chosen IAgentDevice to also be an IPrintingDevice.
				model.Printer.Name = chosen.Value.FriendlyName;
				model.Printer.Device = (IPrintingDevice)chosen.Value;
			}
		}

		private void EventsOnCashRegisterEditCashNumber(object sender, RoutedEventArgs args) {
			// Unlike the null register's bounds of 1 to 255, this asks for 0 to 999 with
			// allowZeroValue false.
			var value = Controller.ViewManager.ShowIntegerPopup(
				HardwareSetupLocalResources.CashRegisterCashNumber, maxValue: 999, minValue: 0, allowZeroValue: false);
			if(value.HasValue) {
				model.CashNumber = value.Value;
			}
		}

		private void EventsOnCashRegisterEditCashDrawer(object sender, RoutedEventArgs args) {
			// A null result means the drawer popup was cancelled, and the current drawers stay.
			var managePopupModel = Controller.ViewManager.ShowManageCashDrawersPopup(model.Device, model.CashDrawers);
			if(managePopupModel != null) {
				model.CashDrawers = managePopupModel.CashDrawers;
			}
		}

		private void EventsOnCashRegisterEditSaveClick(object sender, RoutedEventArgs args){
			// The first failed check shows its warning and stops the save, so name problems are
			// reported before cash-number conflicts.
			if(!model.IsValidName) {
				Controller.ViewManager.MessageBox.ShowWarning(HardwareSetupLocalResources.InvalidDeviceName);
				return;
			}
			if(!model.IsValidCashNumber) {
				Controller.ViewManager.MessageBox.ShowWarning(HardwareSetupLocalResources.CashRegisterCashNumberAlreadyInUse);
				return;
			}

			// Save must succeed before OnHardwareEditSave is raised with the device item and the
			// popup closes.
			model.Save();

			Events.OnHardwareEditSave(this, model.DeviceItem);

			ClosePopup();
		}
	}
}

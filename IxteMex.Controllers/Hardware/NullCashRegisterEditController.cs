/*
 * Edits a null cash register's cash drawers and cash number and saves it. Save checks the name and
 * then the cash number, stopping with a warning at the first failure. On success it saves the
 * model, raises OnHardwareEditSave with the device item and closes the popup.
 */
using System.Windows;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Hardware
{
	internal sealed class NullCashRegisterEditController : HardwareEditControllerBase
	{
		private readonly INullCashRegisterEditModel model;

		public NullCashRegisterEditController(INullCashRegisterEditModel model, IPopup popup)
			: base(model, popup)
		{
			this.model = model;

			Events.CashRegisterEditCashDrawer += EventsOnCashRegisterEditCashDrawer;
			Events.CashRegisterEditCashNumber += EventsOnCashRegisterEditCashNumber;
			Events.CashRegisterEditSaveClick += EventsOnCashRegisterEditSaveClick;
		}

		private void EventsOnCashRegisterEditCashDrawer(object sender, RoutedEventArgs args)
		{
			// A null result means the drawer popup was cancelled; otherwise the model's drawer
			// list is replaced with the popup's list.
			var managePopupModel = Controller.ViewManager.ShowManageCashDrawersPopup(model.Device, model.CashDrawers);
			if (managePopupModel != null)
				model.CashDrawers = managePopupModel.CashDrawers;
		}

		private void EventsOnCashRegisterEditCashNumber(object sender, RoutedEventArgs args)
		{
			// The number is requested with bounds 1 to 255 and allowZeroValue set, and it is
			// stored as entered; uniqueness is checked only on save.
			var value = Controller.ViewManager.ShowIntegerPopup(
				HardwareSetupLocalResources.CashRegisterCashNumber, maxValue: 255, minValue: 1, allowZeroValue: true);
			if (value.HasValue)
				model.CashNumber = value.Value;
		}

		private void EventsOnCashRegisterEditSaveClick(object sender, RoutedEventArgs args)
		{
			// The name is checked before the cash number, so only one warning is shown per click.
			if (!model.IsValidName)
			{
				Controller.ViewManager.MessageBox.ShowWarning(HardwareSetupLocalResources.InvalidDeviceName, false);
				return;
			}
			if (!model.IsValidCashNumber)
			{
				Controller.ViewManager.MessageBox.ShowWarning(HardwareSetupLocalResources.CashRegisterCashNumberAlreadyInUse, false);
				return;
			}

			// Save runs before the event is raised and the popup closes, so an exception from Save
			// leaves the popup open and raises no event.
			model.Save();

			Events.OnHardwareEditSave(this, model.DeviceItem);

			ClosePopup();
		}
	}
}

/*
 * Backs the cash-register edit popup: the constructor wires one handler to each cash-register edit
 * event, and most handlers open a picker or number popup through Core.Controller.ViewManager,
 * seeded with the model's current value. A handler writes the chosen value back to the shared
 * model only when the popup result has a value, so an empty result leaves the setting as it was.
 * The payment-type and tax-category handlers instead write into the row object carried by the
 * clicked button. The save handler checks the model in a fixed order, saves it, announces the
 * saved device item and closes the popup.
 */
namespace IxteMex.Controllers.Hardware.CashRegisters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Brarovo.Data;
    using IxteMex.Controllers.Core;
    using IxteMex.Controllers.Core.Interfaces;
    using IxteMex.Localization.Resources;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
    using Brarovo.Framework.Common;

    /// <summary>
    /// Relies on the base class for the shared hardware-popup behaviour, including ClosePopup,
    /// which the save handler calls as its last step.
    /// </summary>
    internal sealed class CashRegisterEditController : ExternalHardwareControllerBase
    {
        /// <summary>
        /// Holds the same model instance that is passed to the base constructor, typed as
        /// ICashRegisterEditModel so the handlers can reach the cash-register-specific members.
        /// </summary>
        private readonly ICashRegisterEditModel model;

        /// <summary>
        /// Every handler reads and writes this.model, so the field is assigned before any event
        /// subscription is made.
        /// </summary>
        public CashRegisterEditController(ICashRegisterEditModel model, IPopup popup) :
            base(model, popup)
        {
            this.model = model;

            // Each subscription pairs one edit event with the handler of the matching name; a
            // handler runs each time its event is raised.
            Events.CashRegisterEditBaudRate += EventsOnCashRegisterEditBaudRate;
            Events.CashRegisterEditCashDrawer += EventsOnCashRegisterEditCashDrawer;
            Events.CashRegisterEditCashDrawerComPort += EventsOnCashRegisterEditCashDrawerComPort;
            Events.CashRegisterEditCashDrawerCrPort += EventsOnCashRegisterEditCashDrawerCrPort;
            Events.CashRegisterEditCashDrawerOptions += EventsOnCashRegisterEditCashDrawerOptions;
            Events.CashRegisterEditCashNumber += EventsOnCashRegisterEditCashNumber;
            Events.CashRegisterEditChequeTextAttributes += EventsOnCashRegisterEditChequeTextAttributes;
            Events.CashRegisterEditChequeTextChars += EventsOnCashRegisterEditChequeTextChars;
            Events.CashRegisterEditCloseEncashmentSetup += EventsOnCashRegisterEditCloseEncashmentSetup;
            Events.CashRegisterEditCourierSettlementAddress += EventsOnCashRegisterEditCourierSettlementAddress;
            Events.CashRegisterEditCourierSettlementPlace += EventsOnCashRegisterEditCourierSettlementPlace;
            Events.CashRegisterEditCustomerDisplayChars += EventsOnCashRegisterEditCustomerDisplayChars;
            Events.CashRegisterEditCustomerDisplayRows += EventsOnCashRegisterEditCustomerDisplayRows;
            Events.CashRegisterEditHostPort += EventsOnCashRegisterEditHostPort;
            Events.CashRegisterEditModel += EventsOnCashRegisterEditModel;
            Events.CashRegisterEditOfdVersion += EventsOnCashRegisterEditOfdVersion;
            Events.CashRegisterEditOposName += EventsOnCashRegisterEditOposName;
            Events.CashRegisterEditPaymentType += EventsOnCashRegisterEditPaymentType;
            Events.CashRegisterEditPortNumber += EventsOnCashRegisterEditPortNumber;
            Events.CashRegisterEditPortType += EventsOnCashRegisterEditPortType;
            Events.CashRegisterEditPrepayRegisterId += EventsOnCashRegisterEditPrepayRegisterId;
            Events.CashRegisterEditRestaurantPrintOption += EventsOnCashRegisterEditRestaurantPrintOption;
            Events.CashRegisterEditSaveClick += EventsOnCashRegisterEditSaveClick;
            Events.CashRegisterEditTaxationSystem += EventsOnCashRegisterEditTaxationSystem;
            Events.CashRegisterEditTaxCategory += EventsOnCashRegisterEditTaxCategory;
            Events.CashRegisterEditUploadScheme += EventsOnCashRegisterEditUploadScheme;
        }

        /// <summary>
        /// Offers the fixed list CommonConstants.DeviceBaudRates with the current rate as the
        /// starting choice; an empty result keeps the old rate.
        /// </summary>
        private void EventsOnCashRegisterEditBaudRate(object sender, RoutedEventArgs args)
        {
            var resourceBaudRate = Core.Controller.ViewManager.ShowNumberSelectPopup(
                CommonConstants.DeviceBaudRates,
                this.model.BaudRate,
                HardwareSetupLocalResources.CommonBaudSelectPopupTitle);

            if (resourceBaudRate.HasValue)
                this.model.BaudRate = resourceBaudRate.Value;
        }

        /// <summary>
        /// The drawer popup works on the device and its current drawer list; a null result keeps
        /// the old list, otherwise the whole list is replaced with the one the popup returns.
        /// </summary>
        private void EventsOnCashRegisterEditCashDrawer(object sender, RoutedEventArgs args)
        {
            var manageCashDrawers = Core.Controller.ViewManager.ShowManageCashDrawersPopup(
                this.model.Device,
                this.model.CashDrawers);

            if (manageCashDrawers != null)
                this.model.CashDrawers = manageCashDrawers.CashDrawers;
        }

        private void EventsOnCashRegisterEditCashDrawerComPort(object sender, RoutedEventArgs args)
        {
            // Uses the same title and the same 255 and 1 arguments as the host-port and
            // port-number popups, so all three port entries accept the same range.
            var cashRegisterPortNumber = Core.Controller.ViewManager.ShowIntegerPopup(
                HardwareSetupLocalResources.CashRegisterPortNumber,
                255, 1);

            if (cashRegisterPortNumber.HasValue)
                this.model.CashDrawerComPort = cashRegisterPortNumber.Value;
        }

        private void EventsOnCashRegisterEditCashDrawerCrPort(object sender, RoutedEventArgs args)
        {
            // Lists every value declared in CashDrawerCrPort, in declaration order, and shows the
            // chooser with an empty title.
            var cashDrawerCrPorts = Enum.GetValues(typeof(CashDrawerCrPort)).Cast<CashDrawerCrPort>();

            var resourceCrPort = Core.Controller.ViewManager.ShowChooserPopup(cashDrawerCrPorts, string.Empty);

            if (resourceCrPort.HasValue)
                this.model.CashDrawerCrPort = resourceCrPort.Value;
        }

        private void EventsOnCashRegisterEditCashDrawerOptions(object sender, RoutedEventArgs args)
        {
            // Passes the model's options map along with the current options, so the popup can show
            // the available choices against the present selection.
            var cashDrawerOptions = Core.Controller.ViewManager.ShowCashRegisterCashDrawerOptionsSelectPopup(
                this.model.CashDrawerOptionsMap,
                this.model.CashDrawerOptions);

            if (cashDrawerOptions.HasValue)
                this.model.CashDrawerOptions = cashDrawerOptions.Value;
        }

        private void EventsOnCashRegisterEditCashNumber(object sender, RoutedEventArgs args)
        {
            // The cash number chosen here is only checked for uniqueness at save time, through
            // IsValidCashNumber.
            var maxCashNumber = Core.Controller.ViewManager.ShowIntegerPopup(
                HardwareSetupLocalResources.CashRegisterCashNumber,
                255, 1);

            if (maxCashNumber.HasValue)
                this.model.CashNumber = maxCashNumber.Value;
        }

        private void EventsOnCashRegisterEditChequeTextAttributes(object sender, RoutedEventArgs args)
        {
            // Takes a value between the 999 and 1 bounds passed to the popup, with no further
            // range check, unlike the text-chars handler below.
            var chequeTextMaxCharsPopup = Core.Controller.ViewManager.ShowIntegerPopup(
                HardwareSetupLocalResources.CashRegisterChequeTextAttributes,
                999, 1);

            if (chequeTextMaxCharsPopup.HasValue)
                this.model.ChequeTextAttributes = chequeTextMaxCharsPopup.Value;
        }

        private void EventsOnCashRegisterEditChequeTextChars(object sender, RoutedEventArgs args)
        {
            var chequeTextMaxCharsPopup = Core.Controller.ViewManager.ShowIntegerPopup(
                HardwareSetupLocalResources.CashRegisterChequeTextChars,
                999, 1);

            // The model's own limits apply only when both are non-zero; a zero in either one means
            // any popup value is accepted. For example, with limits 20 and 48, an entry of 60
            // shows the warning filled with 20 and 48, while an entry of 30 passes on to the
            // assignment below.
            if (chequeTextMaxCharsPopup.HasValue &&
                this.model.ChequeTextCharsMinValue != 0 &&
                this.model.ChequeTextCharsMaxValue != 0 &&
                (chequeTextMaxCharsPopup < this.model.ChequeTextCharsMinValue ||
                chequeTextMaxCharsPopup > this.model.ChequeTextCharsMaxValue))
            {
                Core.Controller.ViewManager.MessageBox.ShowWarning(string.Format(
                    HardwareSetupLocalResources.InvalidValueRange,
                    this.model.ChequeTextCharsMinValue,
                    this.model.ChequeTextCharsMaxValue));

                // Returning here leaves ChequeTextChars at its previous value after the warning.
                return;
            }

            // HasValue is tested again because the check above also falls through when the popup
            // returned no value.
            if (chequeTextMaxCharsPopup.HasValue)
                this.model.ChequeTextChars = chequeTextMaxCharsPopup.Value;
        }

        private void EventsOnCashRegisterEditCloseEncashmentSetup(object sender, RoutedEventArgs args)
        {
            // The popup is seeded with the current setup and its result replaces the whole setup
            // value.
            var resourceSetupPopup = Core.Controller.ViewManager.ShowCashRegisterCloseEncashmentSetupPopup(
                this.model.CloseEncashmentSetup);

            if (resourceSetupPopup.HasValue)
                this.model.CloseEncashmentSetup = resourceSetupPopup.Value;
        }

        private void EventsOnCashRegisterEditCourierSettlementAddress(object sender, RoutedEventArgs args)
        {
            // Address and place use the same settlement popup; each is seeded with, and writes
            // back to, its own model property.
            var resourcePopup = Core.Controller.ViewManager.ShowCashRegisterCourierSettlementPopup(
                this.model.CourierSettlementAddress);

            if (resourcePopup.HasValue)
                this.model.CourierSettlementAddress = resourcePopup.Value;
        }

        private void EventsOnCashRegisterEditCourierSettlementPlace(object sender, RoutedEventArgs args)
        {
            var resourcePopup = Core.Controller.ViewManager.ShowCashRegisterCourierSettlementPopup(
                this.model.CourierSettlementPlace);

            if (resourcePopup.HasValue)
                this.model.CourierSettlementPlace = resourcePopup.Value;
        }

        private void EventsOnCashRegisterEditCustomerDisplayChars(object sender, RoutedEventArgs args)
        {
            // Characters and rows both take a value between the 999 and 1 bounds and have no
            // cross-check against each other.
            var customerDisplayCharsCashRegisterPopup = Core.Controller.ViewManager.ShowIntegerPopup(
                HardwareSetupLocalResources.CashRegisterCustomerDisplayChars,
                999, 1);

            if (customerDisplayCharsCashRegisterPopup.HasValue)
                this.model.CustomerDisplayChars = customerDisplayCharsCashRegisterPopup.Value;
        }

        private void EventsOnCashRegisterEditCustomerDisplayRows(object sender, RoutedEventArgs args)
        {
            var customerDisplayRowsCashRegisterPopup = Core.Controller.ViewManager.ShowIntegerPopup(
                HardwareSetupLocalResources.CashRegisterCustomerDisplayRows,
                999, 1);

            if (customerDisplayRowsCashRegisterPopup.HasValue)
                this.model.CustomerDisplayRows = customerDisplayRowsCashRegisterPopup.Value;
        }

        private void EventsOnCashRegisterEditHostPort(object sender, RoutedEventArgs args)
        {
            var hostPortCashRegisterPopup = Core.Controller.ViewManager.ShowIntegerPopup(
                HardwareSetupLocalResources.CashRegisterPortNumber,
                255, 1);

            if (hostPortCashRegisterPopup.HasValue)
                this.model.HostPort = hostPortCashRegisterPopup.Value;
        }

        private void EventsOnCashRegisterEditModel(object sender, RoutedEventArgs args)
        {
            // Shows the model's list of supported models with the current ModelInfo as the
            // starting choice.
            var modelInfo = Core.Controller.ViewManager.ShowCashRegisterModelSelectPopup(
                this.model.Models,
                this.model.ModelInfo);

            if (modelInfo.HasValue)
                this.model.ModelInfo = modelInfo.Value;
        }

        private void EventsOnCashRegisterEditOfdVersion(object sender, RoutedEventArgs args)
        {
            // Only the versions listed in OfdAvailableVersions are offered.
            var ofdVersion = Core.Controller.ViewManager.ShowCashRegisterOfdVersionSelectPopup(
                this.model.OfdAvailableVersions,
                this.model.OfdVersion);

            if (ofdVersion.HasValue)
                this.model.OfdVersion = ofdVersion.Value;
        }

        private void EventsOnCashRegisterEditOposName(object sender, RoutedEventArgs args)
        {
            // The names come from the hardware service for the device's agent; AgentId.Value
            // throws if the device has no AgentId, so this handler expects an agent to be
            // assigned.
            var oposCashRegisterNames = Core.Controller.Services.Hardware.GetOposCashRegisterNames(
                model.Device.AgentId.Value);

            var oposName = Core.Controller.ViewManager.ShowStringSelectPopup(
                oposCashRegisterNames,
                this.model.OposName);

            if (oposName.HasValue)
                this.model.OposName = oposName.Value;
        }

        private void EventsOnCashRegisterEditPaymentType(object sender, RoutedEventArgs args)
        {
            // The chooser lists the model's payment-type registers under the choose-register
            // title.
            var registers = this.model.PaymentTypeRegisters;

            var resourceRegister = Core.Controller.ViewManager.ShowChooserPopup(
                registers,
                HardwareSetupLocalResources.CashRegisterChooseRegister);

            if (resourceRegister.HasValue)
            {
                // The chosen register is stored on the PaymentTypeWithRegister row carried in the
                // clicked Button's Tag, not on the model; if the sender is not a Button or the Tag
                // holds another type, the choice is dropped.
                var paymentTypeWithRegister = (sender as Button)?.Tag as PaymentTypeWithRegister;
                if (paymentTypeWithRegister != null)
                    paymentTypeWithRegister.PaymentTypeRegister = resourceRegister.Value;
            }
        }

        private void EventsOnCashRegisterEditPortNumber(object sender, RoutedEventArgs args)
        {
            var comPortCashRegisterPopup = Core.Controller.ViewManager.ShowIntegerPopup(
                HardwareSetupLocalResources.CashRegisterPortNumber,
                255, 1);

            if (comPortCashRegisterPopup.HasValue)
                this.model.PortNumber = comPortCashRegisterPopup.Value;
        }

        private void EventsOnCashRegisterEditPortType(object sender, RoutedEventArgs args)
        {
            // Only the port types the model marks as enabled are offered; with both flags off the
            // chooser receives an empty list.
            var cashRegisterPortTypes = new List<CashRegisterPortType>();

            if (this.model.PortTypeComEnabled)
                cashRegisterPortTypes.Add(CashRegisterPortType.Com);
            if (this.model.PortTypeTcpipEnabled)
                cashRegisterPortTypes.Add(CashRegisterPortType.Tcpip);

            var cashRegisterPortType = Core.Controller.ViewManager.ShowChooserPopup(cashRegisterPortTypes, string.Empty);
            if (cashRegisterPortType.HasValue)
                this.model.PortType = cashRegisterPortType.Value;
        }

        private void EventsOnCashRegisterEditPrepayRegisterId(object sender, RoutedEventArgs args)
        {
            // Builds the choices "1" through "8" as strings, because PrepayRegisterId is chosen
            // through a string popup.
            var items = Enumerable.Range(1, 8).Select(x => x.ToString()).ToList();

            var prepayRegisterId = Core.Controller.ViewManager.ShowStringSelectPopup(items, this.model.PrepayRegisterId);

            if (prepayRegisterId.HasValue)
                this.model.PrepayRegisterId = prepayRegisterId.Value;
        }

        private void EventsOnCashRegisterEditRestaurantPrintOption(object sender, RoutedEventArgs args)
        {
            // The popup is seeded with the current print option, and an empty result keeps it.
            var restaurantPrintOption = Core.Controller.ViewManager.ShowCashRegisterRestaurantPrintOptionSelectPopup(
                this.model.RestaurantPrintOption);

            if (restaurantPrintOption.HasValue)
                this.model.RestaurantPrintOption = restaurantPrintOption.Value;
        }

        /// <summary>
        /// The checks run in a fixed order: name, cash number, then host address. Only the first
        /// failing check shows its warning, and the method returns with nothing saved and the popup
        /// still open.
        /// </summary>
        private void EventsOnCashRegisterEditSaveClick(object sender, RoutedEventArgs args)
        {
            if (!this.model.IsValidName)
            {
                Core.Controller.ViewManager.MessageBox.ShowWarning(
                    HardwareSetupLocalResources.InvalidDeviceName);

                return;
            }

            if (!this.model.IsValidCashNumber)
            {
                Core.Controller.ViewManager.MessageBox.ShowWarning(
                    HardwareSetupLocalResources.CashRegisterCashNumberAlreadyInUse);

                return;
            }

            if (!this.model.IsValidHostAddress)
            {
                Core.Controller.ViewManager.MessageBox.ShowWarning(
                    HardwareSetupLocalResources.InvalidHostAddress);

                return;
            }

            // Save runs before the event is raised, so anything listening for OnHardwareEditSave
            // receives the DeviceItem after it has been saved.
            this.model.Save();
            Events.OnHardwareEditSave(this, this.model.DeviceItem);

            // Closing comes last, so the popup stays open on every path that fails validation.
            this.ClosePopup();
        }

        private void EventsOnCashRegisterEditTaxationSystem(object sender, RoutedEventArgs args)
        {
            // Shows the taxation-system choices with the current system as the starting value.
            var taxationSystem = Core.Controller.ViewManager.ShowCashRegisterTaxationSystemSelectPopup(
                this.model.TaxationSystem);

            if (taxationSystem.HasValue)
                this.model.TaxationSystem = taxationSystem.Value;
        }

        private void EventsOnCashRegisterEditTaxCategory(object sender, RoutedEventArgs args)
        {
            var registers = this.model.TaxCategoryRegisters;

            // The selector t => t.TaxName sets the text shown for each tax-category register in
            // the chooser.
            var resourceRegister =
                Core.Controller.ViewManager.ShowChooserPopup(
                    registers, t => t.TaxName,
                    HardwareSetupLocalResources.CashRegisterChooseRegister);

            if (resourceRegister.HasValue)
            {
                // As with payment types, the chosen item goes to the TaxWithRegister row in the
                // clicked button's Tag, and the choice is dropped if that Tag is missing or of
                // another type.
                var taxWithRegister = (sender as Button)?.Tag as TaxWithRegister;
                if (taxWithRegister != null)
                    taxWithRegister.TaxItem = resourceRegister.Value;
            }
        }

        private void EventsOnCashRegisterEditUploadScheme(object sender, RoutedEventArgs args)
        {
            // The popup is seeded with the current upload scheme, and an empty result keeps it.
            var uploadScheme = Core.Controller.ViewManager.ShowCashRegisterUploadSchemeSelectPopup(
                this.model.UploadScheme);

            if (uploadScheme.HasValue)
                this.model.UploadScheme = uploadScheme.Value;
        }
    }
}

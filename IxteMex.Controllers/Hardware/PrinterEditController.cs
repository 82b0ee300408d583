using System.Linq;
using System.Windows;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Hardware
{
    /// <summary>
    /// Printer settings dialog: each event opens a selection or number popup and writes the result
    /// into the model only when a value comes back. Only the settings whose popups have a title
    /// among the hardware texts are edited here (016 holds no printer settings' titles).
    /// </summary>
    internal sealed class PrinterEditController : HardwareEditControllerBase
    {
        private readonly IPrinterEditModel model;

        public PrinterEditController(IPrinterEditModel model, IPopup popup)
            : base(model, popup)
        {
            this.model = model;

            Events.PrinterEditPortType += this.EventsOnPrinterEditPortType;
            Events.PrinterEditLegacyPortNumber += this.EventsOnPrinterEditLegacyPortNumber;
            Events.PrinterEditLegacyBaudRate += this.EventsOnPrinterEditLegacyBaudRate;
            Events.PrinterEditLegacyFlowControl += this.EventsOnPrinterEditLegacyFlowControl;
            Events.PrinterEditNetworkPortNumber += this.EventsOnPrinterEditNetworkPortNumber;
            Events.PrinterEditProductId += this.EventsOnPrinterEditProductId;
            Events.PrinterEditPrintOrientation += this.EventsOnPrinterEditPrintOrientation;
            Events.PrinterEditSaveClick += this.EventsOnPrinterEditSaveClick;
        }

        private void EventsOnPrinterEditPortType(object sender, RoutedEventArgs args)
        {
            // As the scales' port type: the port kinds, with an empty title.
            var result = Controller.ViewManager.ShowChooserPopup(
                new[] { PrinterType.Lpt, PrinterType.Com, PrinterType.Tcpip, PrinterType.Windows },
                string.Empty);
            if (result.HasValue)
            {
                this.model.PortType = result.Value;
            }
        }

        private void EventsOnPrinterEditLegacyPortNumber(object sender, RoutedEventArgs args)
        {
            // The port number is limited to 1..255, as the other devices' COM ports.
            var result = Controller.ViewManager.ShowIntegerPopup(HardwareSetupLocalResources.CashRegisterPortNumber, 255, 1);
            if (result.HasValue)
            {
                this.model.LegacyPortNumber = result.Value;
            }
        }

        private void EventsOnPrinterEditLegacyBaudRate(object sender, RoutedEventArgs args)
        {
            var result = Controller.ViewManager.ShowNumberSelectPopup(CommonConstants.DeviceBaudRates, this.model.LegacyBaudRate, HardwareSetupLocalResources.CommonBaudSelectPopupTitle);
            if (result.HasValue)
            {
                this.model.LegacyBaudRate = result.Value;
            }
        }

        private void EventsOnPrinterEditLegacyFlowControl(object sender, RoutedEventArgs args)
        {
            var result = Controller.ViewManager.ShowPrinterFlowControlTypeSelectPopup(SerialPortFlowControl.VALUES, this.model.LegacyFlowControl);
            if (result.HasValue)
            {
                this.model.LegacyFlowControl = result.Value;
            }
        }

        private void EventsOnPrinterEditNetworkPortNumber(object sender, RoutedEventArgs args)
        {
            // Network port popups are limited to 1..65535, as the scales' network ports.
            var result = Controller.ViewManager.ShowIntegerPopup(HardwareSetupLocalResources.CashRegisterPortNumber, 65535, 1);
            if (result.HasValue)
            {
                this.model.NetworkPortNumber = result.Value;
            }
        }

        private void EventsOnPrinterEditProductId(object sender, RoutedEventArgs args)
        {
            // The model keeps the product's value; one that names no product preselects nothing.
            var current = CheckwayProduct.VALUES.FirstOrDefault(product => product._Value == this.model.ProductId);
            var result = Controller.ViewManager.ShowPrinterProductIdSelectPopup(CheckwayProduct.VALUES, current);
            if (result.HasValue)
            {
                this.model.ProductId = result.Value._Value;
            }
        }

        private void EventsOnPrinterEditPrintOrientation(object sender, RoutedEventArgs args)
        {
            var result = Controller.ViewManager.ShowPrinterPrintOrientationTypeSelectPopup(PrintOrientation.VALUES, this.model.PrintOrientation);
            if (result.HasValue)
            {
                this.model.PrintOrientation = result.Value;
            }
        }

        private void EventsOnPrinterEditSaveClick(object sender, RoutedEventArgs args)
        {
            if (!this.model.IsValidName)
            {
                Controller.ViewManager.MessageBox.ShowWarning(HardwareSetupLocalResources.InvalidDeviceName);
                return;
            }

            if (!this.model.IsValidNetworkAddress)
            {
                Controller.ViewManager.MessageBox.ShowWarning(HardwareSetupLocalResources.InvalidHostAddress);
                return;
            }

            // The other checks (system printer name, raw commands) have no text; the dialog marks
            // those fields and the settings are not saved while any of them fails.
            if (!this.model.IsValidInput)
            {
                return;
            }

            // Saves, then publishes the device item, then closes the popup, as the other device
            // edit controllers do.
            this.model.Save();
            Events.OnHardwareEditSave(this, this.model.DeviceItem);
            this.ClosePopup();
        }
    }
}

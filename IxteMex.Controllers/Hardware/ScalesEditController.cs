/*
 * Drives the popup that edits a scales device's settings. The constructor hooks one handler per
 * editable field onto the shared UI events. Each handler opens a selection or number popup, seeded
 * where possible with the model's current value, and writes the result back to the model only when
 * the popup returns a value. Driver choice is cross-checked against the port type, and the save
 * handler saves the model, announces the device item through the shared hardware-edit-save event
 * and closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Common.Ui.Infrastructure;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Common.Ui.MvcFramework.Models.Hardware;
using IxteMex.Common.Ui.MvcFramework.Views.Hardware;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using Brarovo.Data;

namespace IxteMex.Controllers.Hardware
{
    internal sealed class ScalesEditController : HardwareEditControllerBase
    {
        /// <summary>
        /// Kept with its specific interface so handlers can reach the scales-only properties; the
        /// same object is also handed to the base class.
        /// </summary>
        private readonly IScalesEditModel model;   

        public ScalesEditController(IScalesEditModel model, IPopup popup)
            : base(model, popup)
        {
            this.model = model;
            
            // Subscriptions are made in the constructor, so each handler is live as soon as the
            // controller exists.
            Events.ScalesEditBaud += this.EventsOnScalesEditBaud;
            Events.ScalesEditDescriptionWidth += this.EventsOnScalesEditDescriptionWidth;
            Events.ScalesEditDriverType += this.EventsOnScalesEditDriverType;
            Events.ScalesEditLocalUpd += this.EventsOnScalesEditLocalUpd;
            Events.ScalesEditPortNumber += this.EventsOnScalesEditPortNumber;
            Events.ScalesEditPortTimeout += this.EventsOnScalesEditPortTimeout;
            Events.ScalesEditPriceFormat += this.EventsOnScalesEditPriceFormat;
            Events.ScalesEditPortType += this.EventsOnScalesEditPortType;
            Events.ScalesEditRemoteTcp += this.EventsOnScalesEditRemoteTcp;
            Events.ScalesEditRemoteUpd += this.EventsOnScalesEditRemoteUpd;
            Events.ScalesEditSaveClick += this.EventsOnScalesEditSaveClick;
            Events.ScalesEditTerminal += this.EventsOnScalesEditTerminal;
            Events.ScalesEditTimeStable += this.EventsOnScalesEditTimeStable;
        }

        private void EventsOnScalesEditBaud(object sender, System.Windows.RoutedEventArgs args)
        {
            // Offers the fixed list CommonConstants.DeviceBaudRates with the current baud rate
            // preselected; no value back means the rate stays as it was.
            var result = Controller.ViewManager.ShowNumberSelectPopup(CommonConstants.DeviceBaudRates, this.model.BaudRate, HardwareSetupLocalResources.CommonBaudSelectPopupTitle);
            if (result.HasValue)
            {
                this.model.BaudRate = result.Value;
            }
        }

        private void EventsOnScalesEditDescriptionWidth(object sender, System.Windows.RoutedEventArgs args)
        {
            // Uses free integer entry rather than a list; 512 and 1 are passed to the popup next
            // to the title, and the current width is not passed in.
            var result = Controller.ViewManager.ShowIntegerPopup(HardwareSetupLocalResources.ScalesDescriptionWidth, 512, 1);
            if (result.HasValue)
            {
                this.model.DescriptionWidth = result.Value;
            }
        }

        private void EventsOnScalesEditDriverType(object sender, System.Windows.RoutedEventArgs args)
        {
            IList<IScaleItem> scaleDevices = this.model.DriversMap;
            // The driver list comes from the model's DriversMap, and the current driver is
            // identified by its Index.
            var result = Controller.ViewManager.ShowScalesDriverSelectPopup(scaleDevices, this.model.ScaleDriver.Index);
            if (result.HasValue)
            {
                // A driver without TCP support is refused when the driver type is visible and the
                // port type is already Tcpip. For example, picking a COM-only driver while set to
                // Tcpip shows a warning and returns, so ScaleDriver keeps its old value. If
                // DriverTypeVisible is false, any driver is accepted.
                if (this.model.DriverTypeVisible && this.model.PortType == ScalesType.Tcpip && !result.Value.SupportsTcp)
                {
                    Controller.ViewManager.MessageBox.ShowWarning(HardwareSetupLocalResources.ScalesInvalidDriverType);
                    return;
                }
                this.model.ScaleDriver = result.Value;
            }
        }

        private void EventsOnScalesEditLocalUpd(object sender, System.Windows.RoutedEventArgs args)
        {
            // Port values here are bounded by 65535 and 1, the range of TCP and UDP port numbers,
            // passed beside the title.
            var result = Controller.ViewManager.ShowIntegerPopup(HardwareSetupLocalResources.ScalesLocalUpd, 65535, 1);
            if (result.HasValue)
            {
                this.model.LocalUdpPort = result.Value;
            }
        }

        private void EventsOnScalesEditPortNumber(object sender, System.Windows.RoutedEventArgs args)
        {
            var result = Controller.ViewManager.ShowIntegerPopup(HardwareSetupLocalResources.ScalesPortNumber, 255, 1);
            if (result.HasValue)
            {
                this.model.PortNumber = result.Value;
            }
        }

        private void EventsOnScalesEditPortTimeout(object sender, System.Windows.RoutedEventArgs args)
        {
            var result = Controller.ViewManager.ShowIntegerPopup(HardwareSetupLocalResources.ScalesPortTimeout, 60000, 1);
            if (result.HasValue)
            {
                this.model.PortTimeout = result.Value;
            }
        }

        private void EventsOnScalesEditPriceFormat(object sender, System.Windows.RoutedEventArgs args)
        {
            IList<string> priceFormatMap = this.model.PriceFormatMap;
            var result = Controller.ViewManager.ShowStringSelectPopup(priceFormatMap, this.model.PriceFormat, null);
            if (result.HasValue)
            {
                this.model.PriceFormat = result.Value;
            }
        }

        private void EventsOnScalesEditPortType(object sender, System.Windows.RoutedEventArgs args)
        {
            // The TCP-support check in the driver handler reads PortType, so the value set here
            // decides whether later driver picks are filtered.
            var result = Controller.ViewManager.ShowChooserPopup(
                new[] {ScalesType.Com, ScalesType.Tcpip},
                string.Empty);
            if (result.HasValue)
            {
                this.model.PortType = result.Value;
            }
        }

        private void EventsOnScalesEditRemoteTcp(object sender, System.Windows.RoutedEventArgs args)
        {
            var result = Controller.ViewManager.ShowIntegerPopup(HardwareSetupLocalResources.ScalesRemoteTcp, 65535, 1);
            if (result.HasValue)
            {
                this.model.RemoteTcpPort = result.Value;
            }
        }

        private void EventsOnScalesEditRemoteUpd(object sender, System.Windows.RoutedEventArgs args)
        {
            var result = Controller.ViewManager.ShowIntegerPopup(HardwareSetupLocalResources.ScalesRemoteUpd, 65535, 1);
            if (result.HasValue)
            {
                this.model.RemoteUdpPort = result.Value;
            }
        }

        private void EventsOnScalesEditSaveClick(object sender, System.Windows.RoutedEventArgs args)
        {
            // Order matters: the model is saved first, then listeners get the saved DeviceItem,
            // and the popup is closed last.
            this.model.Save();
            Events.OnHardwareEditSave(this, this.model.DeviceItem);
            this.ClosePopup();
        }

        private void EventsOnScalesEditTerminal(object sender, System.Windows.RoutedEventArgs args)
        {
            // Terminals are fetched from the hardware service on each click, so the list reflects
            // the current set rather than one cached when the popup opened.
            IList<Terminal> terminals = Controller.Services.Hardware.GetTerminals();
            var result = Controller.ViewManager.ShowScalesTerminalSelectPopup(terminals, this.model.Terminal);
            if (result.HasValue)
            {
                this.model.Terminal = result.Value;
            }
        }

        private void EventsOnScalesEditTimeStable(object sender, System.Windows.RoutedEventArgs args)
        {
            // Uses the same bounds as the port timeout; a popup returning no value leaves
            // TimeStable as it was.
            var result = Controller.ViewManager.ShowIntegerPopup(HardwareSetupLocalResources.ScalesTimeStable, 60000, 1);
            if (result.HasValue)
            {
                this.model.TimeStable = result.Value;
            }
        }
    }
}

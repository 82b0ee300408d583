/*
 * Lets a user edit a cash register's hardware settings, one field per UI event. The constructor
 * subscribes a handler to each edit event on the shared Events hub. Most handlers open a selection
 * or number popup through Controller.ViewManager, passing the model's current value where the
 * popup accepts one, and write the result back to the model only when the popup returns something.
 * Two handlers write into the object attached to the clicked button rather than the model. The
 * save handler persists the model, announces the saved device item and closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Brarovo.Framework.Common;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hardware;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Hardware
{
	sealed class CashRegisterEditController : ExternalHardwareControllerBase
	{
		/// <summary>
		/// Edit model shared with the base class; every handler reads current values from it and
		/// writes popup results back into it.
		/// </summary>
		readonly ICashRegisterEditModel model;

		/// <summary>
		/// The same model instance goes to the base constructor and into this field, so base and
		/// derived code work on one object.
		/// </summary>
		public CashRegisterEditController(ICashRegisterEditModel model, IPopup popup) : base(model, popup)
		{
			this.model = model;
			// All subscriptions are made here, so handlers fire only after construction. The list
			// must stay in step with the handler methods below.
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

		private void EventsOnCashRegisterEditBaudRate(object sender, RoutedEventArgs args)
		{
			// The baud-rate chooser offers the values in CommonConstants.DeviceBaudRates, with the
			// model's current rate passed in.
			var result = Controller.ViewManager
			                       .ShowNumberSelectPopup(CommonConstants.DeviceBaudRates, model.BaudRate, HardwareSetupLocalResources.CommonBaudSelectPopupTitle);
			// A popup that returns no value leaves the model as it was; the same pattern holds in
			// every handler that checks HasValue.
			if (result.HasValue)
				model.BaudRate = result.Value;
		}

		private void EventsOnCashRegisterEditCashDrawer(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowManageCashDrawersPopup(model.Device, model.CashDrawers);
			// The popup returns an object rather than a nullable value, so null is the "nothing
			// chosen" case and only its CashDrawers list is copied back.
			if (result != null)
				model.CashDrawers = result.CashDrawers;
		}

		private void EventsOnCashRegisterEditCashDrawerComPort(object sender, RoutedEventArgs args)
		{
			// Uses the same title and the same 255 and 1 arguments as the host-port and
			// port-number handlers.
			var result = Controller.ViewManager
			                       .ShowIntegerPopup(HardwareSetupLocalResources.CashRegisterPortNumber, 255, 1);
			if (result.HasValue)
				model.CashDrawerComPort = result.Value;
		}

		private void EventsOnCashRegisterEditCashDrawerCrPort(object sender, RoutedEventArgs args)
		{
			// Every CashDrawerCrPort member is offered. Casting to the nullable type lets the
			// chooser's result be tested with HasValue.
			var crPorts = Enum.GetValues(typeof(CashDrawerCrPort)).Cast<CashDrawerCrPort?>();
			var result = Controller.ViewManager
			                       .ShowChooserPopup(crPorts, string.Empty);
			if (result.HasValue)
				model.CashDrawerCrPort = result.Value;
		}

		private void EventsOnCashRegisterEditCashDrawerOptions(object sender, RoutedEventArgs args)
		{
			// The popup gets both the map of available options and the currently selected options.
			var result = Controller.ViewManager
			                       .ShowCashRegisterCashDrawerOptionsSelectPopup(model.CashDrawerOptionsMap, model.CashDrawerOptions);
			if (result.HasValue)
				model.CashDrawerOptions = result.Value;
		}

		private void EventsOnCashRegisterEditCashNumber(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowIntegerPopup(HardwareSetupLocalResources.CashRegisterCashNumber, 255, 1);
			if (result.HasValue)
				model.CashNumber = result.Value;
		}

		private void EventsOnCashRegisterEditChequeTextAttributes(object sender, RoutedEventArgs args)
		{
			// Both cheque-text handlers call the integer popup with 999 and 1, unlike the 255 used
			// for ports and the cash number.
			var result = Controller.ViewManager
			                       .ShowIntegerPopup(HardwareSetupLocalResources.CashRegisterChequeTextAttributes, 999, 1);
			if (result.HasValue)
				model.ChequeTextAttributes = result.Value;
		}

		private void EventsOnCashRegisterEditChequeTextChars(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowIntegerPopup(HardwareSetupLocalResources.CashRegisterChequeTextChars, 999, 1);
			if (result.HasValue)
			{
				// The range check runs only when both limits are non-zero; if either is 0, any
				// value from the popup is stored. With limits 32 and 48, an entry of 56 is
				// rejected and 40 is stored.
				if (model.ChequeTextCharsMinValue != 0 && model.ChequeTextCharsMaxValue != 0 &&
				    !(result >= model.ChequeTextCharsMinValue && result <= model.ChequeTextCharsMaxValue))
				{
					// The warning text is filled with the minimum and the maximum, in that order.
					Controller.ViewManager.MessageBox.ShowWarning(string.Format(HardwareSetupLocalResources.InvalidValueRange,
					                                                            model.ChequeTextCharsMinValue,
					                                                            model.ChequeTextCharsMaxValue));
					// Returning here keeps the previous ChequeTextChars value when the entry is
					// rejected.
					return;
				}
				model.ChequeTextChars = result.Value;
			}
		}

		private void EventsOnCashRegisterEditCloseEncashmentSetup(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowCashRegisterCloseEncashmentSetupPopup(model.CloseEncashmentSetup);
			if (result.HasValue)
				model.CloseEncashmentSetup = result.Value;
		}

		private void EventsOnCashRegisterEditCourierSettlementAddress(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowCashRegisterCourierSettlementPopup(model.CourierSettlementAddress);
			// Address and place both open the courier-settlement popup and differ only in the
			// model property they read and write.
			if (result.HasValue)
				model.CourierSettlementAddress = result.Value;
		}

		private void EventsOnCashRegisterEditCourierSettlementPlace(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowCashRegisterCourierSettlementPopup(model.CourierSettlementPlace);
			if (result.HasValue)
				model.CourierSettlementPlace = result.Value;
		}

		private void EventsOnCashRegisterEditCustomerDisplayChars(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowIntegerPopup(HardwareSetupLocalResources.CashRegisterCustomerDisplayChars, 999, 1);
			if (result.HasValue)
				model.CustomerDisplayChars = result.Value;
		}

		private void EventsOnCashRegisterEditCustomerDisplayRows(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowIntegerPopup(HardwareSetupLocalResources.CashRegisterCustomerDisplayRows, 999, 1);
			if (result.HasValue)
				model.CustomerDisplayRows = result.Value;
		}

		private void EventsOnCashRegisterEditHostPort(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowIntegerPopup(HardwareSetupLocalResources.CashRegisterPortNumber, 255, 1);
			if (result.HasValue)
				model.HostPort = result.Value;
		}

		private void EventsOnCashRegisterEditModel(object sender, RoutedEventArgs args)
		{
			// The popup lists model.Models and starts from the current ModelInfo; the chosen entry
			// replaces ModelInfo as a whole.
			var result = Controller.ViewManager
			                       .ShowCashRegisterModelSelectPopup(model.Models, model.ModelInfo);
			if (result.HasValue)
				model.ModelInfo = result.Value;
		}

		private void EventsOnCashRegisterEditOfdVersion(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowCashRegisterOfdVersionSelectPopup(model.OfdAvailableVersions, model.OfdVersion);
			if (result.HasValue)
				model.OfdVersion = result.Value;
		}

		private void EventsOnCashRegisterEditOposName(object sender, RoutedEventArgs args)
		{
			// The name list is fetched for the device's agent. AgentId.Value throws if the
			// nullable AgentId has no value, so a device with an agent is a precondition.
			var cashRegisterNames = Controller.Services.Hardware.GetOposCashRegisterNames(model.Device.AgentId.Value);
			var result = Controller.ViewManager
			                       .ShowStringSelectPopup(cashRegisterNames, model.OposName);
			if (result.HasValue)
				model.OposName = result.Value;
		}

		private void EventsOnCashRegisterEditPaymentType(object sender, RoutedEventArgs args)
		{
			// The chosen register is not stored in the model but in the payment-type entry
			// attached to the clicked button.
			var result = Controller.ViewManager
			                       .ShowChooserPopup(model.PaymentTypeRegisters, HardwareSetupLocalResources.CashRegisterChooseRegister);
			if (result != null)
			{
				// If the sender is not a Button, or its Tag is not a PaymentTypeWithRegister, the
				// selection is discarded without notice.
				if ((sender as Button)?.Tag is PaymentTypeWithRegister taxWithRegister) 
					taxWithRegister.PaymentTypeRegister = result;
			}
		}

		private void EventsOnCashRegisterEditPortNumber(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowIntegerPopup(HardwareSetupLocalResources.CashRegisterPortNumber, 255, 1);
			if (result.HasValue)
				model.PortNumber = result.Value;
		}

		private void EventsOnCashRegisterEditPortType(object sender, RoutedEventArgs args)
		{
			// Only port types the model reports as enabled are offered. With both flags false, the
			// chooser gets an empty list.
			var portTypes = new List<CashRegisterPortType?>();
			if (model.PortTypeComEnabled)
				portTypes.Add(CashRegisterPortType.Com);
			if (model.PortTypeTcpipEnabled)
				portTypes.Add(CashRegisterPortType.Tcpip);
			var result = Controller.ViewManager
			                       .ShowChooserPopup(portTypes, string.Empty);
			if (result.HasValue)
				model.PortType = result.Value;
		}

		private void EventsOnCashRegisterEditPrepayRegisterId(object sender, RoutedEventArgs args)
		{
			// Builds the fixed choices "1" through "8": Range(1, 8) yields eight values starting
			// at 1.
			var ids = Enumerable.Range(1, 8)
			                    .Select(x => x.ToString())
			                    .ToList();
			var result = Controller.ViewManager
			                       .ShowStringSelectPopup(ids, model.PrepayRegisterId);
			if (result.HasValue)
				model.PrepayRegisterId = result.Value;
		}

		private void EventsOnCashRegisterEditRestaurantPrintOption(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowCashRegisterRestaurantPrintOptionSelectPopup(model.RestaurantPrintOption);
			if (result.HasValue)
				model.RestaurantPrintOption = result.Value;
		}

		private void EventsOnCashRegisterEditSaveClick(object sender, RoutedEventArgs args)
		{
			// Saving comes first, so listeners of OnHardwareEditSave see the device item as it is
			// after the save.
			model.Save();
			Events.OnHardwareEditSave(this, model.DeviceItem);
			// The popup closes only after the save and the notification; if Save throws, the popup
			// stays open.
			ClosePopup();
		}

		private void EventsOnCashRegisterEditTaxationSystem(object sender, RoutedEventArgs args)
		{
			var result = Controller.ViewManager
			                       .ShowCashRegisterTaxationSystemSelectPopup(model.TaxationSystem);
			if (result.HasValue)
				model.TaxationSystem = result.Value;
		}

		private void EventsOnCashRegisterEditTaxCategory(object sender, RoutedEventArgs args)
		{
			// Same pattern as the payment-type handler: the chosen register goes to the
			// TaxWithRegister in the button's Tag, and its TaxItem is replaced.
			var result = Controller.ViewManager
			                       .ShowChooserPopup(model.TaxCategoryRegisters, HardwareSetupLocalResources.CashRegisterChooseRegister);
			if (result != null)
			{
				if ((sender as Button)?.Tag is TaxWithRegister taxWithRegister) 
					taxWithRegister.TaxItem = result;
			}
		}

		private void EventsOnCashRegisterEditUploadScheme(object sender, RoutedEventArgs args)
		{
			// The upload-scheme popup starts from the model's current scheme.
			var result = Controller.ViewManager
			                       .ShowCashRegisterUploadSchemeSelectPopup(model.UploadScheme);
			if (result.HasValue)
				model.UploadScheme = result.Value;
		}
	}
}

extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMexApiV6::IxteMex.Api.Data.Device.Results;
using IxteMexApiV6::IxteMex.Api.Data.Device.Settings;
using IxteMexApiV6::IxteMex.Api.Data.Device.Tasks;
using RequiredParameter = Brarovo.Data.RequiredParameter;
using SupportedCommand = Brarovo.Data.SupportedCommand;
using CashServerDeviceInfo = Brarovo.CashServer.Services.Data.Device.DeviceInfo;
using CashRegisterResult = Brarovo.Data.CashRegisterResult;
using CashRegisterVatData = Brarovo.Data.CashRegisterVatData;
using FiscalRegisterTaxItem = Brarovo.Data.FiscalRegisterTaxItem;
using CashRegisterStatus = Brarovo.CashServer.Services.Data.Device.CashRegisterStatus;
using DirectIoResult = Brarovo.CashServer.Services.Data.AgentTasks.DirectIoResult;
using CheckFfd12MarkingResult = Brarovo.CashServer.Services.Data.AgentTasks.CheckFfd12MarkingResult;
using QueryInfoResult = Brarovo.Data.QueryInfoResult;
using ScaleWeightResult = Brarovo.Data.ScaleWeightResult;

namespace IxteMex.Api.V6.Extensions {
	/// <summary>
	/// The device information and default settings of V6 devices in host types, as V7's AgentResultsExtensions gives them.
	/// </summary>
	static class DeviceInfoExtensions {
		/// <summary>
		/// The numeric state code and its readable name both come from the same device state. The
		/// device comment becomes the status text.
		/// </summary>
		public static CashServerDeviceInfo ConvertToBrarovo(this IxteMexApiV6::IxteMex.Api.Data.Device.Results.DeviceInfo result) {
			if(result == null)
				throw new ArgumentNullException(nameof(result));
			// Both factory calls need the device settings, so their absence is rejected before any
			// conversion starts.
			if(result.Settings == null)
				throw new ArgumentException("Device information does not contain device settings.");

			return new CashServerDeviceInfo {
				Settings = result.Settings.ConvertToBrarovo(),
				Status = result.Comment,
				StateCode = result.State.ConvertToBrarovo(),
				StateDescription = result.State.GetName()
			};
		}

		public static ExternalDeviceSettings ConvertToBrarovo(this IxteMexApiV6::IxteMex.Api.Data.Device.Settings.DeviceSettings settings) {
			if(settings == null)
				throw new ArgumentNullException(nameof(settings));

			// Select is deferred, so each setting is converted only when the factory enumerates
			// the sequence. An unknown setting type therefore throws NotSupportedException at that
			// point, not here. Null entries and a null list are skipped.
			var deviceSettings = (settings.Settings ?? Enumerable.Empty<DeviceSetting>()).Where(setting => setting != null)
					.Select(setting => setting.ConvertToBrarovo());

			switch(settings) {
				case CashRegisterSettings cashRegisterSettings: {
						// Both item sequences are deferred and left empty when the device sends no
						// list.
						var paymentItems = (cashRegisterSettings.FiscalRegisterPaymentTypes ?? Enumerable.Empty<IxteMexApiV6::IxteMex.Api.Data.Device.Settings.FiscalRegisterPaymentType>()).Select(item =>
							new FiscalRegisterPaymentItem() {
								PaymentId = item.Id,
								PaymentName = item.Name
							});

						var taxItems = (cashRegisterSettings.FiscalRegisterTaxItems ?? Enumerable.Empty<IxteMexApiV6::IxteMex.Api.Data.Device.Results.FiscalRegisterTaxItem>()).Select(item =>
							new FiscalRegisterTaxItem() {
								TaxId = item.TaxId,
								IsTaxable = item.IsTaxable,
								IsCalculated = item.IsCalculated,
								TaxPercent = item.TaxPercent,
								TaxName = item.TaxName
							});

						return ServiceFactory.Instance.DataFactory.CreateCashRegisterSettings(
							cashRegisterSettings.Autorun,
							cashRegisterSettings.FriendlyName,
							null,
							cashRegisterSettings.Code,
							deviceSettings,
							cashRegisterSettings.Font0Width?.ConvertToBrarovo() as ExternalDeviceNumberSetting,
							cashRegisterSettings.OfdProtocolVersion?.ConvertToBrarovo() as ExternalDeviceCustomEnumSetting,
							taxItems,
							paymentItems);
					}
				// Every settings type other than CashRegisterSettings is built as scale settings,
				// with no cash-register-specific fields.
				default:
					return ServiceFactory.Instance.DataFactory.CreateScaleSettings(
						settings.Autorun,
						settings.FriendlyName,
						null,
						settings.Code,
						deviceSettings);
			}
		}

		/// <summary>
		/// Only the four known setting kinds are mapped, and any other kind is rejected.
		/// </summary>
		static ExternalDeviceSetting ConvertToBrarovo(this DeviceSetting apiExternalDeviceSetting) {
			switch(apiExternalDeviceSetting) {
				case DeviceBooleanSetting booleanSetting:
					return new ExternalDeviceBooleanSetting(booleanSetting.Name, booleanSetting.Label) {
						Value = booleanSetting.Value
					};
				case DeviceNumberSetting numberSetting:
					return new ExternalDeviceNumberSetting(
							numberSetting.Name,
							numberSetting.Label,
							numberSetting.SettingKind.ConvertToBrarovo(),
							numberSetting.MinValue,
							numberSetting.MaxValue) {
						Value = numberSetting.Value
					};
				case DeviceStringSetting stringSetting:
					return new ExternalDeviceStringSetting(stringSetting.Name, stringSetting.Label, stringSetting.Value) {
						MaxLength = stringSetting.MaxLength
					};
				case DeviceCustomEnumSetting customEnumSetting:
					return new ExternalDeviceCustomEnumSetting(customEnumSetting.Name, customEnumSetting.Label, customEnumSetting.IsList) {
						Values = customEnumSetting
							.Values
							.Select(apiValue => new ExternalDeviceCustomEnumSettingValue(apiValue.Name, apiValue.Label) {
								IsDefault = apiValue.IsDefault
							})
							.ToList()
					};

				// Устройство прислало неизвестный тип настроек.
				default:
					// Reached when a device sends a setting kind this mapping does not know.
					throw new NotSupportedException("Unknown source type");
			}
		}
	}
}

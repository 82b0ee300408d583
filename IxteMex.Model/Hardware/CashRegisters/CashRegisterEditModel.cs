/*
 * Edit model for one cash register. It copies the device's common and driver-specific settings
 * into dependency properties that a settings form binds to, lets the user change them, and writes
 * them back on Save. The constructor reads the device, overlays custom settings for external
 * devices, loads the cash numbers in use, and refreshes the payment and tax register lists. It
 * then builds the payment and tax mapping rows and only then starts dependency tracking. Change
 * handlers on PortType, ModelInfo and OfdVersion adjust visibility, the OFD version and the
 * full-cheque option, even while loading. Save runs SaveSettings and then SaveCustomSettings,
 * which reads the char count the first one stored on the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Linq;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CustomSettings;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using CashRegisterCloseEncashmentSetup = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters.CashRegisterCloseEncashmentSetup;
using RestaurantPrintOption = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters.RestaurantPrintOption;
using TaxationSystem = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters.TaxationSystem;

namespace IxteMex.Model.Hardware.CashRegisters
{
    /// <summary>
    /// Модель, хранящая информацию о кассовом аппарате.
    /// </summary>
    internal partial class CashRegisterEditModel : DisposableModelBase<CashRegisterEditModel>,
        ICashRegisterEditModel
    {

        /// <summary>
        /// Marker for a value that is not set. A device CharCount of -1 makes the line width come
        /// from the driver, Pilot FP410K keeps it as BaudRate because that driver stores no baud
        /// rate, and Mercury 130 compares LocalId against it to decide the device's FullCheque
        /// flag.
        /// </summary>
        private const int UndefinedValue = -1;
        /// <summary>
        /// Line width used when an external device's Font0Width setting has no value. It is also
        /// the value of the fallback setting that SaveCustomSettings attaches when the external
        /// settings have no Font0Width at all.
        /// </summary>
        private const int CashRegisterDefaultCharCount = 42;

        /// <summary>
        /// Per-instance Font0Width setting of integer kind, created with bounds 10 and 100 and
        /// value 42. SaveCustomSettings attaches it to external settings that lack a width setting,
        /// so such a device receives 42, not the width chosen in the form.
        /// </summary>
        private readonly ExternalDeviceNumberSetting cashRegisterDefaultFont0Width = new ExternalDeviceNumberSetting(
            "Font0Width",
            HardwareSetupLocalResources.CashRegisterChequeTextChars,
            ExternalDeviceNumberSettingKind.INTEGER, 10, 100)
        {
            Value = CashRegisterDefaultCharCount
        };

        /// <summary>
        /// Wraps Device in a new DeviceItem on every read, so two reads return two distinct
        /// objects.
        /// </summary>
        public DeviceItem DeviceItem
        {
            get { return new DeviceItem(Device); }
        }

        #region .ctor

        /// <summary>
        /// Cash numbers returned by the hardware service for this device's id, fetched once in the
        /// constructor. CalculateIsValidCashNumber checks only the values, so later changes
        /// elsewhere are not seen until the model is rebuilt.
        /// </summary>
        private readonly IDictionary<Guid, int> usedCashRegisterNumbersMap;

        /// <summary>
        /// Register choices for payment types: one entry per register the device reports, with
        /// PaymentTypeRegister.Default appended last. The constructor builds it after
        /// CashRegisterQueryInfo has refreshed the device's list.
        /// </summary>
        public IList<PaymentTypeRegister> PaymentTypeRegisters { get; }

        /// <summary>
        /// Live view of the device's tax items. It shows the default row with empty id and the
        /// reported taxes that CashRegisterQueryInfo inserts.
        /// </summary>
        public IList<FiscalRegisterTaxItem> TaxCategoryRegisters => Device.TaxItems;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="device">Кассовый аппарат</param>
        /// <param name="isNewDevice">Является ли устройство новым</param>
        public CashRegisterEditModel(CashRegister device, bool isNewDevice, AgentPostResult requestResult)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            // Device must be assigned first, because ReadSettings and the OfdVersion change
            // handler both read it while values are being loaded.
            Device = device;
            Name = device.NameLocal;
            // Both buttons appear only for a device that already exists, never for one being
            // created.
            RemoveButtonVisible = !isNewDevice;
            ChangeModelVisible = !isNewDevice;
            // ReadCustomSettingsIfRequired runs after ReadSettings so that, for external devices,
            // its width, OFD versions and customer display values replace what ReadSettings set.
            ReadSettings();
            ReadCustomSettingsIfRequired(); 
            usedCashRegisterNumbersMap = Services.Hardware.GetUsedCashRegisterNumbers(device.Id);
            // Must come before the two Load calls and PaymentTypeRegisters. It replaces
            // Device.FiscalRegisterPaymentTypeInfo and Device.TaxItems, which those read; a
            // successful query result with an empty tax id throws here and aborts construction.
            CashRegisterQueryInfo(requestResult);
            // Both lists are materialized once here. The lazy Select in LoadTaxDataSource
            // therefore runs a single time, and each row object keeps its identity while the form
            // edits it and SavePaymentTypes or SaveTaxCategories reads it.
            PaymentTypeDataSourceItems = new List<PaymentTypeWithRegister>(LoadPaymentTypeDataSource());
            TaxCategoryDataSourceItems = new List<TaxWithRegister>(LoadTaxDataSource());
            PaymentTypeRegisters =
                Device.FiscalRegisterPaymentTypeInfo.Select(pti => new PaymentTypeRegister(pti.RegisterId, pti.RegisterName)).ToList();
            PaymentTypeRegisters.Add(PaymentTypeRegister.Default);

            // Without a stored common settlement place, both pickup fields keep their defaults.
            // SaveSettlementPlaces treats empty values as null when writing back.
            if (Device.CommonSettlementPlace != null)
            {
                PickupDeliveryAddress = Device.CommonSettlementPlace.Address;
                PickupDeliveryPlace = Device.CommonSettlementPlace.Place;
            }
            // Each courier part is turned into a choice. A null or empty stored text reads as
            // FromCashRegister, and any other text as ActualAddress. For example, Address "" and
            // Place "Hall 2" give FromCashRegister and ActualAddress. Without a stored courier
            // place, both choices keep their defaults.
            if (Device.DeliveryByCourierSettlementPlace != null)
            {
                CourierSettlementAddress = Device.DeliveryByCourierSettlementPlace.Address.IsNullOrEmpty()
                    ? CourierSettlementType.FromCashRegister
                    : CourierSettlementType.ActualAddress;
                CourierSettlementPlace = Device.DeliveryByCourierSettlementPlace.Place.IsNullOrEmpty()
                    ? CourierSettlementType.FromCashRegister
                    : CourierSettlementType.ActualAddress;
            }

            // Tracking starts last. The validity flags are then first computed from fully loaded
            // values, and only after usedCashRegisterNumbersMap is assigned, which
            // CalculateIsValidCashNumber needs.
            StartTracking(Tracker);
        }

        /// <summary>
        /// Copies values shared by every driver and sets default visibility. A type switch on
        /// Device.Settings then reads the driver-specific fields and decides which inputs the form
        /// shows; only the first matching case runs. Assigning PortType, ModelInfo or OfdVersion
        /// here already fires their change handlers, so later assignments in a case can override
        /// what a handler set.
        /// </summary>
        private void ReadSettings() {
			Name = Device.NameLocal;

			Autorun = Device.Settings.Autorun;

			// Read before any OfdVersion assignment below, because that property's change handler
			// may disable the option and force it to true.
			PrintFullCheque = Device.FullCheque;
			PrintVat = Device.PrintNds;
			CashDrawers = new ObservableCollection<CashDrawerHolder>(Device.CashDrawers);
			CashDrawerDenyIfOpen = Device.CheckCashDrawer;
			CashNumber = Device.Number;
			PrintOrderNumber = Device.PrintOrderNumber;
			// For a non-external device, a stored CharCount of -1 means the width comes from the
			// driver, which must implement ICharCount or the cast throws. External devices keep -1
			// here and get their width from ReadCustomSettingsIfRequired. Example: CharCount -1
			// with a driver reporting 48 gives 48, and CharCount 40 gives 40.
			ChequeTextChars = Device.CharCount == UndefinedValue && !Device.IsExternal()
				? ((ICharCount)Device.Driver).CharCount
				: Device.CharCount;
            // The close-encashment setup is converted to the form's type, and SaveSettings
            // converts it back with ConvertTo.
            CloseEncashmentSetup = Device.CloseEncashmentSetup.ConvertTo();

            // Defaults for every driver. The cases below switch on the inputs that apply to their
            // driver.
            OfdVersionVisible = false;
			PrintFullChequeVisible = true;
			PrintOrderNumberVisible = true;
		    // Every driver is cast to ChequePrinterDriver, so a driver of another type makes this
		    // cast throw. Several cases below show the width field whatever CanPrint returns.
		    ChequeTextCharsVisible = ((ChequePrinterDriver)Device.Driver).CanPrint;

            switch (Device.Settings) {
				case PrimFRDriverSettings prim: {
					PortType = CashRegisterPortType.Com;
					// A dependency property raises its change callback only when the value
					// actually changes. Calling PortTypePropertyChanged directly sets the COM
					// field visibility even when PortType was already Com.
					PortTypePropertyChanged();
					PortNumber = prim.PortNumber;
					BaudRate = prim.BaudRate;
					// Only a COM connection is offered for this driver, so the TCP/IP choice is
					// disabled.
					PortTypeTcpipEnabled = false;
					PortTypeVisible = true;
					PrintVatVisible = true;
					break;
				}
				case AzimuthPrimDriverSettings azimuthPrim: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					PortNumber = azimuthPrim.PortNumber;
					BaudRate = azimuthPrim.BaudRate;
					PortTypeTcpipEnabled = false;
					PortTypeVisible = true;
					PrintVatVisible = true;
					break;
				}
				case AzimuthFnPrimDriverSettings azimuthFnPrim: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					PortNumber = azimuthFnPrim.PortNumber;
					BaudRate = azimuthFnPrim.BaudRate;
					// Setting OfdVersion fires OfdVersionPropertyChanged. With the device not
					// external and ModelInfo not set by this case, the handler leaves the
					// full-cheque option alone, so it is disabled explicitly below. A stored
					// version missing from the list falls back to OfdVersionInfo105.
					OfdAvailableVersions = OfdVersion.Version105OrLessOfd.ToList();
					OfdVersion = OfdVersion.Version105OrLessOfd.GetOrDefault(azimuthFnPrim.OfdProtocolVersion,
					                                                         OfdVersion.OfdVersionInfo105);
					ChequeTextChars = azimuthFnPrim.Font0Width;
					TaxationSystem = azimuthFnPrim.TaxationSystem.ConvertToFront();
					PrintFullChequeEnabled = false;
					OfdVersionVisible = true;
					PrintVatVisible = true;
					break;
				}
				case PilotFP410KDriverSettings pilotFp410K: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					PortNumber = pilotFp410K.PortNumber;
					// The -1 marker stands in for the baud rate, and the field is hidden below.
					// SaveSettings writes only the port number for this driver.
					BaudRate = UndefinedValue;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					BaudRateVisible = false;
					PrintVatVisible = true;
					break;
				}
				case Maria301DriverSettings maria: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					PortNumber = maria.PortNumber;
					BaudRate = maria.BaudRate;
					// The access key is shown as the password and written back unchanged by
					// SaveSettings.
					Password = maria.AccessKey;
					PortTypeVisible = true;
					PasswordVisible = true;
					PrintVatVisible = true;
					break;
				}
				case ArtSoftFiscalRegisterDriverSettings artSoft: {
					// The stored connection interface sets the port type, so this driver can open
					// as COM or TCP/IP, and the handler call below shows the matching fields.
					PortType = artSoft.ConnectionInterface.ToPortType();
					PortTypePropertyChanged();
					PortNumber = artSoft.PortNumber;
					BaudRate = artSoft.BaudRate;
					HostAddress = artSoft.HostAddress;
					HostPort = artSoft.HostPort;
					// ArtSoft model entries take their position in the name list as index, so
					// ProtocolType indexes Models directly, and a value outside the list throws.
					// Setting ModelInfo fires ModelPropertyChanged, which resets OfdVersion and
					// OfdVersionEnabled from the chosen entry.
					Models = artSoft.ArtSoftModelNames
						.Select((name, index) => new CashRegisterModelInfo(name, index, false))
						.ToList();
					ModelInfo = Models[artSoft.ProtocolType];
					LoadCustomerDisplaySettings(artSoft.CustomerDisplaySettings);
					PortTypeVisible = true;
					PrintVatVisible = true;
					CustomerDisplayVisible = true;
					ModelNameVisible = true;
					break;
				}
				case ShtrihDriverSettings shtrik: {
					PortType = shtrik.ConnectionInterface.ToPortType();
					PortTypePropertyChanged();
					PortNumber = shtrik.PortNumber;
					BaudRate = shtrik.BaudRate;
					HostAddress = shtrik.HostAddress;
					HostPort = shtrik.HostPort;
					// Shtrih keeps the password as a number. It is shown as invariant text here,
					// and SaveSettings parses it back.
					Password = shtrik.Password.ToString(CultureInfo.InvariantCulture);
					ChequeTextPrintChange = Device.PrintChange;
					PrintOrderNumber = Device.PrintOrderNumber;
					// Any nonzero UseSlipDoc counts as on, and SaveSettings writes back 1 or 0.
					SlipDocument = shtrik.UseSlipDoc != 0;
					OfdAvailableVersions = OfdVersion.Version120OrLess.ToList();
					OfdVersion = OfdVersion.Version105OrLess.GetOrDefault(shtrik.OfdProtocolVersion,
																		  OfdVersion.OfdVersionInfoNone);
					ChequeTextChars = shtrik.Font0Width;
					// Drawer options are matched on their Index value. A stored value with no
					// match selects the first entry, and Single throws if two entries share the
					// index.
					CashDrawerOptionsMap = new List<CashDrawerOptions>
					{
						new CashDrawerOptions(HardwareSetupLocalResources.CashDrawerOptionsShtrih,  0),
						new CashDrawerOptions(HardwareSetupLocalResources.CashDrawerOptionsIBM,     1)
					};
					CashDrawerOptions = CashDrawerOptionsMap.Any(o => o.Index == shtrik.DrawerOptions)
					                        ? CashDrawerOptionsMap.Single(o => o.Index == shtrik.DrawerOptions)
					                        : CashDrawerOptionsMap[0];
					PortTypeVisible = true;
					PasswordVisible = true;
					PrintVatVisible = true;
					ChequeTextPrintChange = true;
					CashDrawerOptionsVisible = true;
					SlipDocumentVisible = true;
					OfdVersionVisible = true;
					ChequeTextPrintChangeVisible = true;
					ChequeTextCharsVisible = true;
					break;
				}
				case SparkDriverSettings spark: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					CashNumber = spark.CashNumber;
					ChequeTextChars = spark.Font0Width;
					PortNumber = spark.PortNumber;
					BaudRate = spark.BaudRate;
					Password = spark.AccessKey;
					RestaurantPrintOption = spark.RestaurantPrintOption.ConvertTo();
					// Only an empty string is replaced with "3". A null PrepayRegisterId passes
					// through unchanged.
					PrepayRegisterId = spark.PrepayRegisterId == String.Empty ? "3" : spark.PrepayRegisterId;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					PasswordVisible = true;
					RestaurantPrintOptionVisible = true;
					PrintVatVisible = true;
					PrepayRegisterIdVisible = true;
					break;
				}
				// No PortType is set here and the port controls stay hidden. SaveSettings writes
				// no port or baud rate for this driver.
				case SparkFnDriverSettings sparkFn: {
					CashNumber = sparkFn.CashNumber;
					ChequeTextChars = sparkFn.Font0Width;
					Password = sparkFn.AccessKey;
					OfdAvailableVersions = OfdVersion.Version105OrLessOfd.ToList();
					OfdVersion = OfdVersion.Version105OrLessOfd.GetOrDefault(sparkFn.OfdProtocolVersion,
					                                                         OfdVersion.OfdVersionInfo105);
					PortTypeVisible = false;
					PasswordVisible = true;
					PrintVatVisible = true;
					ChequeTextCharsVisible = true;
					OfdVersionVisible = true;
					break;
				}
				case MercuryDriverSettings mercury: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					PortNumber = mercury.PortNumber;
					BaudRate = mercury.BaudRate;
					CashNumber = mercury.CashNumber;
					Password = mercury.AccessKey;
					// Same matching as for Shtrih: the stored DrawerOptions value is looked up
					// among these two entries, with the first as fallback. The numbers given here
					// are the values SaveSettings writes back as DrawerOptions.
					CashDrawerOptionsMap = new List<CashDrawerOptions>
					{
						new CashDrawerOptions(HardwareSetupLocalResources.CashDrawerOptionsMercury,     20066818),
						new CashDrawerOptions(HardwareSetupLocalResources.CashDrawerOptionsShtrih,      16843009)
					};
					CashDrawerOptions = CashDrawerOptionsMap.Any(o => o.Index == mercury.DrawerOptions)
					                        ? CashDrawerOptionsMap.Single(o => o.Index == mercury.DrawerOptions)
					                        : CashDrawerOptionsMap[0];
					PortTypeVisible = true;
					CashNumberVisible = true;
					PasswordVisible = true;
					PrintVatVisible = true;
					PortTypeTcpipEnabled = false;
					CashDrawerOptionsVisible = true;
					break;
				}
				// Unlike the other COM cases, PortTypePropertyChanged is not called. The port
				// number and baud rate fields are made visible directly below.
				case Mercury130DriverSettings mercury130: {
					PortType = CashRegisterPortType.Com;
					PortNumber = mercury130.PortNumber;
					BaudRate = mercury130.BaudRate;
					// Writes to the device itself rather than to the form: FullCheque becomes true
					// for any LocalId other than -1.
					Device.FullCheque = Device.LocalId != UndefinedValue;
					// A stored CR port of 0 means Cr1, and any other value means Cr2. On save,
					// Cr1 is written as 0 and Cr2 as 1.
					CashDrawerCrPort = mercury130.CashDrawerCRPort == 0 ? CashDrawerCrPort.Cr1 : CashDrawerCrPort.Cr2;
					CashDrawerComPort = mercury130.CashDrawerCOMPort;
					CashNumber = mercury130.CashNumber;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					PortNumberVisible = true;
					BaudRateVisible = true;
					CashDrawerCrPortVisible = true;
					CashDrawerComPortVisible = true;
					CashNumberVisible = true;
					break;
				}
				case DatecsDriverSettings datecs: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					PortNumber = datecs.PortNumber;
					BaudRate = datecs.BaudRate;
					// Same rule as the common width line above, but without the external check: a
					// stored -1 takes the driver's own width.
					ChequeTextChars = Device.CharCount == UndefinedValue
							? ((ICharCount) Device.Driver).CharCount
							: Device.CharCount;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					BaudRateVisible = true;
					PrintVatVisible = true;
					break;
				}
				case AtolDriverSettings atol: {
					PortType = atol.ConnectionInterface.ToPortType();
					PortTypePropertyChanged();
					PortNumber = atol.PortNumber;
					BaudRate = atol.BaudRate;
					HostAddress = atol.HostAddress;
					HostPort = atol.HostPort;
					Password = atol.AccessKey;
					// Atol entries take the model id as index, not the list position, so the
					// chosen entry is found by matching UModel; Single throws if no model or more
					// than one has that id. Setting ModelInfo fires ModelPropertyChanged, which
					// sets OfdVersion and OfdVersionEnabled, so the lines after this one override
					// both.
					Models = atol.AtolModels.Select((atolModel, index) => new CashRegisterModelInfo(atolModel.Name,
						atolModel.ModelId, atolModel.SupportsOfd)).ToList();
					ModelInfo = Models.Single(m => m.Index == atol.UModel);
					// OFD support comes from the settings' own model lookup, not from the entry
					// chosen above. It decides both which versions are offered and whether the
					// selector is enabled.
					var isOfdSupported = atol.GetModelOrDefault().SupportsOfd;
					OfdAvailableVersions = isOfdSupported
					                           ? OfdVersion.Version105OrLessOfd
					                           : OfdVersion.Version105OrLess;
					// The stored version is looked up in Version105OrLessOfd whatever the model
					// supports. An unknown or empty name falls back to OfdVersionInfoNone.
					OfdVersion = OfdVersion.Version105OrLessOfd.GetOrDefault(atol.OfdProtocolVersion,
					                                                         OfdVersion.OfdVersionInfoNone);
					PrintVatVisible = true;
					ModelNameVisible = true;
					PasswordVisible = true;
					OfdVersionVisible = true;
					OfdVersionEnabled = isOfdSupported;
					PortTypeVisible = true;
					break;
				}
				case IcsDriverSettings ics: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					PortNumber = ics.PortNumber;
					BaudRate = ics.BaudRate;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					PrintVatVisible = true;
					break;
				}
				case IksSpsDriverSettings iksSps: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					// The cashier PIN is shown as the password. SaveSettings stores a non-numeric
					// entry as 0.
					Password = iksSps.CashierPin.ToString(CultureInfo.InvariantCulture);
					// VAT printing is forced on and its checkbox disabled below, so the user
					// cannot turn it off for this driver.
					PrintVat = true;
					LoadCustomerDisplaySettings(iksSps.CustomerDisplaySettings);
					PortTypeVisible = true;
					PasswordVisible = true;
					PrintVatVisible = true;
					PrintVatEnabled = false;
					CustomerDisplayVisible = true;
					break;
				}
				case PosnetDriverSettings posnet: {
					PortType = posnet.ConnectionInterface.ToPortType();
					PortTypePropertyChanged();
					PortNumber = posnet.PortNumber;
					BaudRate = posnet.BaudRate;
					HostAddress = posnet.HostAddress;
					HostPort = posnet.HostPort;
					// An empty stored code page shows the system default code page's number as
					// text. For example, a default of 1250 displays "1250", which SaveSettings
					// then stores.
					CodePage = string.IsNullOrEmpty(posnet.CodePage)
							   ? Encoding.Default.CodePage.ToString(CultureInfo.InvariantCulture)
							   : posnet.CodePage;
					PrintVat = true;
					LoadCustomerDisplaySettings(posnet.CustomerDisplaySettings);
					PortTypeVisible = true;
					CodePageVisible = true;
					PrintVatVisible = true;
					PrintVatEnabled = false;
					CustomerDisplayVisible = true;
					break;
				}
				case PosnetThermalDriverSettings posnetThermal: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					PrintVat = true;
					PortNumber = posnetThermal.PortNumber;
					BaudRate = posnetThermal.BaudRate;
					PortTypeVisible = true;
					PrintVatVisible = true;
					PrintVatEnabled = false;
					break;
				}
				case PiritDriverSettings pirity: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					PortNumber = pirity.PortNumber;
					BaudRate = pirity.BaudRate;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					PrintVatVisible = true;
					break;
				}
				case PiritFnDriverSettings piritFn: {
					PortType = piritFn.ConnectionInterface.ToPortType();
					PortTypePropertyChanged();
					PortNumber = piritFn.PortNumber;
					BaudRate = piritFn.BaudRate;
					HostAddress = piritFn.HostAddress;
					HostPort = piritFn.HostPort;
					PrintVat = true;
					ChequeTextChars = piritFn.Font0Width;
					// Font attributes are edited as a raw integer and written back to
					// Font0Attribute unchanged.
					ChequeTextAttributes = piritFn.Font0Attribute;
					OfdAvailableVersions = OfdVersion.Version105OrLessOfd.ToList();
					// An unknown stored version falls back to OfdVersionInfo100. No ModelInfo is
					// set in this case, so the change handler leaves the full-cheque option as it
					// was.
					OfdVersion = OfdVersion.Version105OrLessOfd.GetOrDefault(piritFn.OfdProtocolVersion, OfdVersion.OfdVersionInfo100);
				    CodePage = string.IsNullOrEmpty(piritFn.CodePage)
				                   ? Encoding.Default.CodePage.ToString(CultureInfo.InvariantCulture)
				                   : piritFn.CodePage;
					TaxationSystem = piritFn.TaxationSystem.ConvertToFront();
					PortTypeVisible = true;
					PrintVatVisible = true;
					ChequeTextAttributesVisible = true;
					OfdVersionVisible = true;
					CodePageVisible = true;
					TaxationSystemVisible = true;
					break;
				}
				case BrioFisFm32DriverSettings brioFisFm32: {
				    ChequeTextAttributes = brioFisFm32.Font0Attribute;
					LoadCustomerDisplaySettings(brioFisFm32.CustomerDisplaySettings);
					PortTypeVisible = false;
					PrintVatVisible = true;
					ChequeTextAttributesVisible = true;
					CustomerDisplayVisible = true;
					break;
				}
				case AlposAf01DriverSettings alposAf01: {
					PrintVat = true;
					ChequeTextChars = alposAf01.Font0Width;
					LoadCustomerDisplaySettings(alposAf01.CustomerDisplaySettings);
					// The upload scheme is read from the driver object, not from its settings, so
					// the driver must be an AlposAf01Driver or the cast throws. SaveSettings
					// writes the choice back to the same driver property.
					UploadScheme = ((AlposAf01Driver)Device.Driver).UploadExternalDataInMainCash
						               ? UploadScheme.MainCash
						               : UploadScheme.FirstTerminal;
					PrintVatEnabled = false;
					PrintVatVisible = true;
					PasswordVisible = false;
					ChequeTextCharsVisible = true;
					PortTypeVisible = false;
					CustomerDisplayVisible = true;
					UploadSchemeVisible = true;
					break;
				}
				case OPOSRegisterDriverSettings opos: {
					// OPOS devices are configured by register name alone, so no port fields are
					// shown.
					OposName = opos.RegisterName;
					PrintVat = true;
					PortTypeVisible = false;
					OposNameVisible = true;
					PasswordVisible = false;
					PrintVatVisible = true;
					PrintVatEnabled = false;
					ChequeTextCharsVisible = true;
					break;
				}
				case EmpirijaDriverSettings empiria: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					PortNumber = empiria.PortNumber;
					BaudRate = empiria.BaudRate;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					PrintVatVisible = true;
					break;
				}
				case UnisystemDriverSettings unisystem: {
					PortType = CashRegisterPortType.Com;
					PortTypePropertyChanged();
					PortNumber = unisystem.PortNumber;
					Password = unisystem.AccessKey;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					// Unisystem stores no baud rate, so its field is hidden again after the
					// PortTypePropertyChanged call above made it visible.
					BaudRateVisible = false;
					PrintVatVisible = true;
					break;
				}
			}
		}

        /// <summary>
        /// Runs for external devices only. It overlays values from ExternalCashRegisterSettings
        /// after ReadSettings has run and fills CustomSettings for the form. Device.IsExternal must
        /// mean the settings are of that type, or the cast below throws.
        /// </summary>
        private void ReadCustomSettingsIfRequired()
        {
            if (!Device.IsExternal())
                return;

            var externalDeviceSettings = (ExternalCashRegisterSettings)Device.Settings;

            // A present width value is truncated to int. The min and max bounds are copied only
            // when both exist; otherwise ChequeTextCharsMinValue and ChequeTextCharsMaxValue keep
            // their previous values. Example: value 48 with bounds 32 and 64 gives 48 within [32;
            // 64].
            if (externalDeviceSettings.Font0Width?.Value != null)
            {
                ChequeTextChars = (int)externalDeviceSettings.Font0Width.Value.Value;
                if (externalDeviceSettings.Font0Width.MinValue != null && externalDeviceSettings.Font0Width.MaxValue != null)
                {
                    ChequeTextCharsMinValue = (int)externalDeviceSettings.Font0Width.MinValue.Value;
                    ChequeTextCharsMaxValue = (int)externalDeviceSettings.Font0Width.MaxValue.Value;
                }
            }
            else
            {
                ChequeTextChars = CashRegisterDefaultCharCount;
            }

            // The value flagged IsDefault is the stored choice. SingleOrDefault throws if more
            // than one value is flagged, and it yields null when none is flagged or there are no
            // values.
            var customVersion = externalDeviceSettings.OfdProtocolVersion
                ?.Values
                ?.SingleOrDefault(s => s.IsDefault);

            // The offered versions are the known RU and KZ versions whose protocol name appears
            // among the external values. If the default's name is not offered, OfdVersion falls
            // back to OfdVersionInfoNone. For an external device, the OfdVersion change handler
            // then enables the full-cheque option only for "1.0".
            OfdAvailableVersions = OfdVersion.AllRuAndKzVersions
                .Where(item => externalDeviceSettings.OfdProtocolVersion?.Values != null &&
                    externalDeviceSettings.OfdProtocolVersion.Values.Any(externalItem => externalItem.Name == item.OfdProtocolVersion))
                .ToList();
            OfdVersion = OfdAvailableVersions.GetOrDefault(customVersion?.Name, OfdVersion.OfdVersionInfoNone);
            
            // External devices keep their customer display settings on the device rather than in
            // driver settings. A null value loads the defaults.
            LoadCustomerDisplaySettings(Device.CustomerDisplaySettings);

            OfdVersionVisible = true;
            CustomerDisplayVisible = true;

            // The custom settings list is built last. SaveCustomSettings writes it back into the
            // same settings type.
            CustomSettings = HardwareCustomSettingsHelper.ReadCustomSettings(externalDeviceSettings).ToList();
        }

        /// <summary>
        /// Copies display settings into the form. A null argument recurses with
        /// CreateDefaultSettings, so defaults are applied field by field through the same
        /// assignments as stored values.
        /// </summary>
        private void LoadCustomerDisplaySettings(InternalCustomerDisplaySettings customerDisplaySettings)
        {
            if (customerDisplaySettings != null)
            {
                CustomerDisplay = customerDisplaySettings.IsEnabled;
                CustomerDisplayIdleText = customerDisplaySettings.IdleText;
                CustomerDisplayChars = customerDisplaySettings.Chars;
                CustomerDisplayRows = customerDisplaySettings.Rows;
            }
            else
            {
                LoadCustomerDisplaySettings(InternalCustomerDisplaySettings.CreateDefaultSettings());
            }
        }

        /// <summary>
        /// Builds a new settings object from the four display fields on every call. Callers assign
        /// it to driver settings or, for external devices, to the device.
        /// </summary>
        private InternalCustomerDisplaySettings SaveCustomerDisplaySettings()
        {
            return new InternalCustomerDisplaySettings
            {
                IsEnabled = CustomerDisplay,
                IdleText = CustomerDisplayIdleText,
                Chars = CustomerDisplayChars,
                Rows = CustomerDisplayRows,
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Кассовый аппарат.
        /// </summary>
        public CashRegister Device { get; }

        /// <summary>
        /// Custom settings read from an external device. In this class it is assigned only for
        /// external devices, and SaveCustomSettings writes it back.
        /// </summary>
        public List<CustomSetting> CustomSettings { get; set; }

        /// <summary>
        /// Доступные версии протокола обмена с ОФД.
        /// </summary>
        public IReadOnlyList<OfdVersion> OfdAvailableVersions { get; set; }

        /// <summary>
        /// Доступные модели кассового аппарата.
        /// </summary>
        public IReadOnlyList<CashRegisterModelInfo> Models { get; set; }

        /// <summary>
        /// Доступные варианты настроек открытия денежного ящика.
        /// </summary>
        public IReadOnlyList<CashDrawerOptions> CashDrawerOptionsMap { get; set; }

        #endregion

        #region Dependency properties

        /// <summary>
        /// Имя устройства
        /// </summary>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        public static readonly DependencyProperty NameProperty = Register(o => o.Name);

        /// <summary>
        /// Автозагрузка
        /// </summary>
        public bool Autorun
        {
            get { return (bool)GetValue(AutorunProperty); }
            set { SetValue(AutorunProperty, value); }
        }
        public static readonly DependencyProperty AutorunProperty = Register(o => o.Autorun);

        /// <summary>
        /// Тип настройки кассового аппарата.
        /// </summary>
        public CashRegisterSettingsType SettingsType
        {
            get { return (CashRegisterSettingsType)GetValue(SettingsTypeProperty); }
            set { SetValue(SettingsTypeProperty, value); }
        }
        public static readonly DependencyProperty SettingsTypeProperty = Register(o => o.SettingsType);

        public CourierSettlementType CourierSettlementAddress
        {
            get { return (CourierSettlementType)GetValue(CourierSettlementAddressProperty); }
            set { SetValue(CourierSettlementAddressProperty, value); }
        }
        public static readonly DependencyProperty CourierSettlementAddressProperty = Register(o => o.CourierSettlementAddress);

        public CourierSettlementType CourierSettlementPlace
        {
            get { return (CourierSettlementType)GetValue(CourierSettlementPlaceProperty); }
            set { SetValue(CourierSettlementPlaceProperty, value); }
        }
        public static readonly DependencyProperty CourierSettlementPlaceProperty = Register(o => o.CourierSettlementPlace);

        /// <summary>
        /// Тип протокола подключения к кассовому аппарату.
        /// </summary>
        public CashRegisterPortType PortType
        {
            get { return (CashRegisterPortType)GetValue(PortTypeProperty); }
            set { SetValue(PortTypeProperty, value); }
        }
        /// <summary>
        /// PortTypeChanged_UpdateCache is registered as the change handler, so every change of
        /// PortType re-runs the COM or TCP/IP visibility switch.
        /// </summary>
        public static readonly DependencyProperty PortTypeProperty = Register(
            o => o.PortType, PortTypeChanged_UpdateCache);

        /// <summary>
        /// Номер порта, к которому подключен кассовый аппарат.
        /// </summary>
        public int PortNumber
        {
            get { return (int)GetValue(PortNumberProperty); }
            set { SetValue(PortNumberProperty, value); }
        }
        public static readonly DependencyProperty PortNumberProperty = Register(o => o.PortNumber);

        /// <summary>
        /// Скорость обмена данными с кассовым аппаратом, бод.
        /// </summary>
        public int BaudRate
        {
            get { return (int)GetValue(BaudRateProperty); }
            set { SetValue(BaudRateProperty, value); }
        }
        public static readonly DependencyProperty BaudRateProperty = Register(o => o.BaudRate);

        /// <summary>
        /// IP-адрес кассового аппарата, подключенного по TCP / IP.
        /// </summary>
        public string HostAddress
        {
            get { return (string)GetValue(HostAddressProperty); }
            set { SetValue(HostAddressProperty, value); }
        }
        public static readonly DependencyProperty HostAddressProperty = Register(o => o.HostAddress);

        /// <summary>
        /// Номер порта, к которому подключен кассовый аппарат, подключенный по TCP/IP.
        /// </summary>
        public int HostPort
        {
            get { return (int)GetValue(HostPortProperty); }
            set { SetValue(HostPortProperty, value); }
        }
        public static readonly DependencyProperty HostPortProperty = Register(o => o.HostPort);

        /// <summary>
        /// Пароль доступа (4 цифры).
        /// </summary>
        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }
        public static readonly DependencyProperty PasswordProperty = Register(o => o.Password);

        /// <summary>
        /// Имя OPOS-драйвера кассового аппарата.
        /// </summary>
        public string OposName
        {
            get { return (string)GetValue(OposNameProperty); }
            set { SetValue(OposNameProperty, value); }
        }
        public static readonly DependencyProperty OposNameProperty = Register(o => o.OposName);

        /// <summary>
        /// Номер кассы.
        /// </summary>
        public int CashNumber
        {
            get { return (int)GetValue(CashNumberProperty); }
            set { SetValue(CashNumberProperty, value); }
        }
        public static readonly DependencyProperty CashNumberProperty = Register(o => o.CashNumber);

        /// <summary>
        /// Версия протокола обмена с ОФД.
        /// </summary>
        public OfdVersion OfdVersion
        {
            get { return (OfdVersion)GetValue(OfdVersionProperty); }
            set { SetValue(OfdVersionProperty, value); }
        }
        /// <summary>
        /// OfdVersionChanged_UpdateCache is registered as the change handler, so each version
        /// change may enable, disable or force the full-cheque option.
        /// </summary>
        public static readonly DependencyProperty OfdVersionProperty = Register(
            o => o.OfdVersion, OfdVersionChanged_UpdateCache);

        /// <summary>
        /// Признак необходимости печати полного чека в 54-ФЗ.
        /// </summary>
        public bool PrintFullCheque
        {
            get { return (bool)GetValue(PrintFullChequeProperty); }
            set { SetValue(PrintFullChequeProperty, value); }
        }
        public static readonly DependencyProperty PrintFullChequeProperty = Register(o => o.PrintFullCheque);

        /// <summary>
        /// Признак печати информации о НДС в чеке.
        /// </summary>
        public bool PrintVat
        {
            get { return (bool)GetValue(PrintVatProperty); }
            set { SetValue(PrintVatProperty, value); }
        }
        public static readonly DependencyProperty PrintVatProperty = Register(o => o.PrintVat);

        /// <summary>
        /// Признак печати номера заказа в чеке.
        /// </summary>
        public bool PrintOrderNumber
        {
            get { return (bool)GetValue(PrintOrderNumberProperty); }
            set { SetValue(PrintOrderNumberProperty, value); }
        }
        public static readonly DependencyProperty PrintOrderNumberProperty = Register(o => o.PrintOrderNumber);

        /// <summary>
        /// Признак использования слип-документа.
        /// </summary>
        public bool SlipDocument
        {
            get { return (bool)GetValue(SlipDocumentProperty); }
            set { SetValue(SlipDocumentProperty, value); }
        }
        public static readonly DependencyProperty SlipDocumentProperty = Register(o => o.SlipDocument);

        /// <summary>
        /// Rows pairing payment types with registers. They are built in the constructor and edited
        /// in place, and SavePaymentTypes writes them to the device.
        /// </summary>
        public IList<PaymentTypeWithRegister> PaymentTypeDataSourceItems { get; set; }

        /// <summary>
        /// Rows pairing tax categories with tax items, including a final row with no category.
        /// SaveTaxCategories writes them to the device.
        /// </summary>
        public IList<TaxWithRegister> TaxCategoryDataSourceItems { get; set; }

        /// <summary>
        /// Модель кассового аппарата.
        /// </summary>
        public CashRegisterModelInfo ModelInfo
        {
            get { return (CashRegisterModelInfo)GetValue(ModelInfoProperty); }
            set { SetValue(ModelInfoProperty, value); }
        }
        /// <summary>
        /// ModelInfoChanged_UpdateCache is registered as the change handler, so choosing a model
        /// resets the OFD version to that model's default.
        /// </summary>
        public static readonly DependencyProperty ModelInfoProperty = Register(
            o => o.ModelInfo, ModelInfoChanged_UpdateCache);

        /// <summary>
        /// Признак использования дополнительного дисплея для покупателя.
        /// </summary>
        public bool CustomerDisplay
        {
            get { return (bool)GetValue(CustomerDisplayProperty); }
            set { SetValue(CustomerDisplayProperty, value); }
        }
        public static readonly DependencyProperty CustomerDisplayProperty = Register(o => o.CustomerDisplay);

        /// <summary>
        /// Текст неактивного индикатора дополнительного дисплея.
        /// </summary>
        public string CustomerDisplayIdleText
        {
            get { return (string)GetValue(CustomerDisplayIdleTextProperty); }
            set { SetValue(CustomerDisplayIdleTextProperty, value); }
        }
        public static readonly DependencyProperty CustomerDisplayIdleTextProperty =
            Register(o => o.CustomerDisplayIdleText);

        /// <summary>
        /// Количество символов индикатора дополнительного дисплея.
        /// </summary>
        public int CustomerDisplayChars
        {
            get { return (int)GetValue(CustomerDisplayCharsProperty); }
            set { SetValue(CustomerDisplayCharsProperty, value); }
        }
        public static readonly DependencyProperty CustomerDisplayCharsProperty = Register(o => o.CustomerDisplayChars);

        /// <summary>
        /// Количество строк индикатора дополнительного дисплея.
        /// </summary>
        public int CustomerDisplayRows
        {
            get { return (int)GetValue(CustomerDisplayRowsProperty); }
            set { SetValue(CustomerDisplayRowsProperty, value); }
        }
        public static readonly DependencyProperty CustomerDisplayRowsProperty = Register(o => o.CustomerDisplayRows);

        /// <summary>
        /// Минимальное значение количества символов в строке чека. Динамическое заполнение.
        /// </summary>
        public int ChequeTextCharsMinValue { get; set; }

        /// <summary>
        /// Максимальное значение количества символов в строке чека. Динамическое заполнение.
        /// </summary>
        public int ChequeTextCharsMaxValue { get; set; }

        /// <summary>
        /// Количество символов в строке чека. Семантика свойства: [ChequeTextCharsMinValue; ChequeTextCharsMaxValue].
        /// </summary>
        public int ChequeTextChars
        {
            get { return (int)GetValue(ChequeTextCharsProperty); }
            set { SetValue(ChequeTextCharsProperty, value); }
        }
        public static readonly DependencyProperty ChequeTextCharsProperty = Register(o => o.ChequeTextChars);

        /// <summary>
        /// Настройки печати чека на кассовом аппарате, в котором слип печатается со старой версии прошивки (не с v09).
        /// </summary>
        public int ChequeTextAttributes
        {
            get { return (int)GetValue(ChequeTextAttributesProperty); }
            set { SetValue(ChequeTextAttributesProperty, value); }
        }
        public static readonly DependencyProperty ChequeTextAttributesProperty = Register(o => o.ChequeTextAttributes);

        /// <summary>
        /// Настройки интегрированной кассы при закрытии смены.
        /// </summary>
        public CashRegisterCloseEncashmentSetup CloseEncashmentSetup
        {
            get { return (CashRegisterCloseEncashmentSetup)GetValue(CloseEncashmentSetupProperty); }
            set { SetValue(CloseEncashmentSetupProperty, value); }
        }
        public static readonly DependencyProperty CloseEncashmentSetupProperty = Register(o => o.CloseEncashmentSetup);

        /// <summary>
        /// Признак необходимости печати сдачи в чеке на кассовом аппарате, 
        /// в котором слип печатается со старой версии прошивки (не с v09).
        /// </summary>
        public bool ChequeTextPrintChange
        {
            get { return (bool)GetValue(ChequeTextPrintChangeProperty); }
            set { SetValue(ChequeTextPrintChangeProperty, value); }
        }
        public static readonly DependencyProperty ChequeTextPrintChangeProperty = Register(o => o.ChequeTextPrintChange);

        /// <summary>
        /// Опции печати для заведения
        /// </summary>
        public RestaurantPrintOption RestaurantPrintOption
        {
            get { return (RestaurantPrintOption)GetValue(RestaurantPrintOptionProperty); }
            set { SetValue(RestaurantPrintOptionProperty, value); }
        }
        public static readonly DependencyProperty RestaurantPrintOptionProperty =
            Register(o => o.RestaurantPrintOption);

        /// <summary>
        /// Список денежных ящиков
        /// </summary>
        public ObservableCollection<CashDrawerHolder> CashDrawers
        {
            get { return (ObservableCollection<CashDrawerHolder>)GetValue(CashDrawersProperty); }
            set { SetValue(CashDrawersProperty, value); }
        }
        public static readonly DependencyProperty CashDrawersProperty = Register(o => o.CashDrawers);

        /// <summary>
        /// Порт денежного ящика
        /// </summary>
        public CashDrawerCrPort CashDrawerCrPort
        {
            get { return (CashDrawerCrPort)GetValue(CashDrawerCrPortProperty); }
            set { SetValue(CashDrawerCrPortProperty, value); }
        }
        public static readonly DependencyProperty CashDrawerCrPortProperty = Register(o => o.CashDrawerCrPort);

        /// <summary>
        /// COM-порт кассового аппарата
        /// </summary>
        public int CashDrawerComPort
        {
            get { return (int)GetValue(CashDrawerComPortProperty); }
            set { SetValue(CashDrawerComPortProperty, value); }
        }
        public static readonly DependencyProperty CashDrawerComPortProperty = Register(o => o.CashDrawerComPort);

        /// <summary>
        /// Денежный ящик
        /// </summary>
        public int CashDrawer
        {
            get { return (int)GetValue(CashDrawerProperty); }
            set { SetValue(CashDrawerProperty, value); }
        }
        public static readonly DependencyProperty CashDrawerProperty = Register(o => o.CashDrawer);

        /// <summary>
        /// Запрет печати, если денежный ящик открыт
        /// </summary>
        public bool CashDrawerDenyIfOpen
        {
            get { return (bool)GetValue(CashDrawerDenyIfOpenProperty); }
            set { SetValue(CashDrawerDenyIfOpenProperty, value); }
        }
        public static readonly DependencyProperty CashDrawerDenyIfOpenProperty = Register(o => o.CashDrawerDenyIfOpen);

        /// <summary>
        /// Варианты настроек открытия денежного ящика
        /// </summary>
        public CashDrawerOptions CashDrawerOptions
        {
            get { return (CashDrawerOptions)GetValue(CashDrawerOptionsProperty); }
            set { SetValue(CashDrawerOptionsProperty, value); }
        }
        public static readonly DependencyProperty CashDrawerOptionsProperty = Register(o => o.CashDrawerOptions);

        /// <summary>
        /// Кодировка
        /// </summary>
        public string CodePage
        {
            get { return (string)GetValue(CodePageProperty); }
            set { SetValue(CodePageProperty, value); }
        }
        public static readonly DependencyProperty CodePageProperty = Register(o => o.CodePage);

        /// <summary>
        /// Идентификатор предоплатного счета
        /// </summary>
        public string PrepayRegisterId
        {
            get { return (string)GetValue(PrepayRegisterIdProperty); }
            set { SetValue(PrepayRegisterIdProperty, value); }
        }
        public static readonly DependencyProperty PrepayRegisterIdProperty = Register(o => o.PrepayRegisterId);

        /// <summary>
        /// Система налогообложения
        /// </summary>
        public TaxationSystem TaxationSystem
        {
            get { return (TaxationSystem)GetValue(TaxationSystemProperty); }
            set { SetValue(TaxationSystemProperty, value); }
        }
        public static readonly DependencyProperty TaxationSystemProperty = Register(o => o.TaxationSystem);

        /// <summary>
        /// Адрес торговой точки для pickup/самовывоза/в ресторан.
        /// </summary>
        public string PickupDeliveryAddress
        {
            get { return (string)GetValue(PickupDeliveryAddressProperty); }
            set { SetValue(PickupDeliveryAddressProperty, value); }
        }
        public static readonly DependencyProperty PickupDeliveryAddressProperty = Register(o => o.PickupDeliveryAddress);

        /// <summary>
        /// Адрес места расчетов для pickup/самовывоза/в ресторан.
        /// </summary>
        public string PickupDeliveryPlace
        {
            get { return (string)GetValue(PickupDeliveryPlaceProperty); }
            set { SetValue(PickupDeliveryPlaceProperty, value); }
        }
        public static readonly DependencyProperty PickupDeliveryPlaceProperty = Register(o => o.PickupDeliveryPlace);

        /// <summary>
        /// Настройка выгрузки внезмного расчета во внешнюю кассу
        /// </summary>
        public UploadScheme UploadScheme
        {
            get { return (UploadScheme)GetValue(UploadSchemeProperty); }
            set { SetValue(UploadSchemeProperty, value); }
        }
        public static readonly DependencyProperty UploadSchemeProperty = Register(o => o.UploadScheme);

        /// <summary>
        /// Способ подключения
        /// </summary>
        public bool PortTypeVisible
        {
            get { return (bool)GetValue(PortTypeVisibleProperty); }
            set { SetValue(PortTypeVisibleProperty, value); }
        }
        public static readonly DependencyProperty PortTypeVisibleProperty = Register(o => o.PortTypeVisible);

        /// <summary>
        /// Способ подключения "COM"
        /// </summary>
        public bool PortTypeComEnabled
        {
            get { return (bool)GetValue(PortTypeComEnabledProperty); }
            set { SetValue(PortTypeComEnabledProperty, value); }
        }
        public static readonly DependencyProperty PortTypeComEnabledProperty = Register(o => o.PortTypeComEnabled, true);

        /// <summary>
        /// Способ подключения "Tcp/Ip"
        /// </summary>
        public bool PortTypeTcpipEnabled
        {
            get { return (bool)GetValue(PortTypeTcpipEnabledProperty); }
            set { SetValue(PortTypeTcpipEnabledProperty, value); }
        }
        public static readonly DependencyProperty PortTypeTcpipEnabledProperty = Register(o => o.PortTypeTcpipEnabled, true);

        /// <summary>
        /// Порт
        /// </summary>
        public bool PortNumberVisible
        {
            get { return (bool)GetValue(PortNumberVisibleProperty); }
            set { SetValue(PortNumberVisibleProperty, value); }
        }
        public static readonly DependencyProperty PortNumberVisibleProperty = Register(o => o.PortNumberVisible);

        /// <summary>
        /// Скорость
        /// </summary>
        public bool BaudRateVisible
        {
            get { return (bool)GetValue(BaudRateVisibleProperty); }
            set { SetValue(BaudRateVisibleProperty, value); }
        }
        public static readonly DependencyProperty BaudRateVisibleProperty = Register(o => o.BaudRateVisible);

        /// <summary>
        /// Хост
        /// </summary>
        public bool HostAddressVisible
        {
            get { return (bool)GetValue(HostAddressVisibleProperty); }
            set { SetValue(HostAddressVisibleProperty, value); }
        }
        public static readonly DependencyProperty HostAddressVisibleProperty = Register(o => o.HostAddressVisible);

        /// <summary>
        /// Хост-порт
        /// </summary>
        public bool HostPortVisible
        {
            get { return (bool)GetValue(HostPortVisibleProperty); }
            set { SetValue(HostPortVisibleProperty, value); }
        }
        public static readonly DependencyProperty HostPortVisibleProperty = Register(o => o.HostPortVisible);

        /// <summary>
        /// Имя OPOS-драйвера
        /// </summary>
        public bool OposNameVisible
        {
            get { return (bool)GetValue(OposNameVisibleProperty); }
            set { SetValue(OposNameVisibleProperty, value); }
        }
        public static readonly DependencyProperty OposNameVisibleProperty = Register(o => o.OposNameVisible);

        /// <summary>
        /// Номер кассы
        /// </summary>
        public bool CashNumberVisible
        {
            get { return (bool)GetValue(CashNumberVisibleProperty); }
            set { SetValue(CashNumberVisibleProperty, value); }
        }
        public static readonly DependencyProperty CashNumberVisibleProperty = Register(o => o.CashNumberVisible);

        /// <summary>
        /// Версия формата кодирования данных и команд, используемых в протоколе обмена с ОФД
        /// </summary>
        public bool OfdVersionVisible
        {
            get { return (bool)GetValue(OfdVersionVisibleProperty); }
            set { SetValue(OfdVersionVisibleProperty, value); }
        }
        public static readonly DependencyProperty OfdVersionVisibleProperty = Register(o => o.OfdVersionVisible);

        public bool OfdVersionEnabled
        {
            get { return (bool)GetValue(OfdVersionEnabledProperty); }
            set { SetValue(OfdVersionEnabledProperty, value); }
        }
        public static readonly DependencyProperty OfdVersionEnabledProperty = Register(o => o.OfdVersionEnabled, true);
        
        /// <summary>
        /// Возможность печати полного чека
        /// </summary>
        public bool PrintFullChequeVisible
        {
            get { return (bool)GetValue(PrintFullChequeVisibleProperty); }
            set { SetValue(PrintFullChequeVisibleProperty, value); }
        }
        public static readonly DependencyProperty PrintFullChequeVisibleProperty = Register(o => o.PrintFullChequeVisible);

        public bool PrintFullChequeEnabled
        {
            get { return (bool)GetValue(PrintFullChequeEnabledProperty); }
            set { SetValue(PrintFullChequeEnabledProperty, value); }
        }
        public static readonly DependencyProperty PrintFullChequeEnabledProperty = Register(o => o.PrintFullChequeEnabled, true);
        /// <summary>
        /// Печать НДС в чеке
        /// </summary>
        public bool PrintVatVisible
        {
            get { return (bool)GetValue(PrintVatVisibleProperty); }
            set { SetValue(PrintVatVisibleProperty, value); }
        }
        public static readonly DependencyProperty PrintVatVisibleProperty = Register(o => o.PrintVatVisible);

        public bool PrintVatEnabled
        {
            get { return (bool)GetValue(PrintVatEnabledProperty); }
            set { SetValue(PrintVatEnabledProperty, value); }
        }
        public static readonly DependencyProperty PrintVatEnabledProperty = Register(o => o.PrintVatEnabled, true);
        /// <summary>
        /// Печать номера заказа
        /// </summary>
        public bool PrintOrderNumberVisible
        {
            get { return (bool)GetValue(PrintOrderNumberVisibleProperty); }
            set { SetValue(PrintOrderNumberVisibleProperty, value); }
        }
        public static readonly DependencyProperty PrintOrderNumberVisibleProperty = Register(o => o.PrintOrderNumberVisible);

        /// <summary>
        /// Использование слип-документа
        /// </summary>
        public bool SlipDocumentVisible
        {
            get { return (bool)GetValue(SlipDocumentVisibleProperty); }
            set { SetValue(SlipDocumentVisibleProperty, value); }
        }
        public static readonly DependencyProperty SlipDocumentVisibleProperty = Register(o => o.SlipDocumentVisible);

        /// <summary>
        /// Модель кассового аппарата
        /// </summary>
        public bool ModelNameVisible
        {
            get { return (bool)GetValue(ModelNameVisibleProperty); }
            set { SetValue(ModelNameVisibleProperty, value); }
        }
        public static readonly DependencyProperty ModelNameVisibleProperty = Register(o => o.ModelNameVisible);

        /// <summary>
        /// Пароль доступа
        /// </summary>
        public bool PasswordVisible
        {
            get { return (bool)GetValue(PasswordVisibleProperty); }
            set { SetValue(PasswordVisibleProperty, value); }
        }
        public static readonly DependencyProperty PasswordVisibleProperty = Register(o => o.PasswordVisible);

        /// <summary>
        /// Количество символов в строке чека
        /// </summary>
        public bool ChequeTextCharsVisible
        {
            get { return (bool)GetValue(ChequeTextCharsVisibleProperty); }
            set { SetValue(ChequeTextCharsVisibleProperty, value); }
        }
        public static readonly DependencyProperty ChequeTextCharsVisibleProperty = Register(o => o.ChequeTextCharsVisible);

        /// <summary>
        /// Настройки печати чека на кассовом аппарате, в котором слип печатается со старой версии прошивки (не с v09)
        /// </summary>
        public bool ChequeTextAttributesVisible
        {
            get { return (bool)GetValue(ChequeTextAttributesVisibleProperty); }
            set { SetValue(ChequeTextAttributesVisibleProperty, value); }
        }
        public static readonly DependencyProperty ChequeTextAttributesVisibleProperty = Register(o => o.ChequeTextAttributesVisible);

        /// <summary>
        /// Настройки денежного ящика
        /// </summary>
        public bool DrawerSettingsVisible
        {
            get { return (bool)GetValue(DrawerSettingsVisibleProperty); }
            set { SetValue(DrawerSettingsVisibleProperty, value); }
        }
        public static readonly DependencyProperty DrawerSettingsVisibleProperty = Register(o => o.DrawerSettingsVisible);

        /// <summary>
        /// Порт кассового аппарата
        /// </summary>
        public bool CashDrawerCrPortVisible
        {
            get { return (bool)GetValue(CashDrawerCrPortVisibleProperty); }
            set { SetValue(CashDrawerCrPortVisibleProperty, value); }
        }
        public static readonly DependencyProperty CashDrawerCrPortVisibleProperty = Register(o => o.CashDrawerCrPortVisible);

        /// <summary>
        /// Опции печати для заведения
        /// </summary>
        public bool RestaurantPrintOptionVisible
        {
            get { return (bool)GetValue(RestaurantPrintOptionVisibleProperty); }
            set { SetValue(RestaurantPrintOptionVisibleProperty, value); }
        }
        public static readonly DependencyProperty RestaurantPrintOptionVisibleProperty = Register(o => o.RestaurantPrintOptionVisible);

        /// <summary>
        /// Идентификатор предоплатного счета
        /// </summary>
        public bool PrepayRegisterIdVisible
        {
            get { return (bool)GetValue(PrepayRegisterIdVisibleProperty); }
            set { SetValue(PrepayRegisterIdVisibleProperty, value); }
        }
        public static readonly DependencyProperty PrepayRegisterIdVisibleProperty = Register(o => o.PrepayRegisterIdVisible);

        /// <summary>
        /// COM-порт кассового аппарата
        /// </summary>
        public bool CashDrawerComPortVisible
        {
            get { return (bool)GetValue(CashDrawerComPortVisibleProperty); }
            set { SetValue(CashDrawerComPortVisibleProperty, value); }
        }
        public static readonly DependencyProperty CashDrawerComPortVisibleProperty = Register(o => o.CashDrawerComPortVisible);

        /// <summary>
        /// Печатать сдачу
        /// </summary>
        public bool ChequeTextPrintChangeVisible
        {
            get { return (bool)GetValue(ChequeTextPrintChangeVisibleProperty); }
            set { SetValue(ChequeTextPrintChangeVisibleProperty, value); }
        }
        public static readonly DependencyProperty ChequeTextPrintChangeVisibleProperty = Register(o => o.ChequeTextPrintChangeVisible);

        /// <summary>
        /// Признак использования дополнительного дисплея для покупателя
        /// </summary>
        public bool CustomerDisplayVisible
        {
            get { return (bool)GetValue(CustomerDisplayVisibleProperty); }
            set { SetValue(CustomerDisplayVisibleProperty, value); }
        }
        public static readonly DependencyProperty CustomerDisplayVisibleProperty = Register(o => o.CustomerDisplayVisible);

        /// <summary>
        /// Кодировка
        /// </summary>
        public bool CodePageVisible
        {
            get { return (bool)GetValue(CodePageVisibleProperty); }
            set { SetValue(CodePageVisibleProperty, value); }
        }
        public static readonly DependencyProperty CodePageVisibleProperty = Register(o => o.CodePageVisible);

        /// <summary>
        /// Система налогообложения
        /// </summary>
        public bool TaxationSystemVisible
        {
            get { return (bool)GetValue(TaxationSystemVisibleProperty); }
            set { SetValue(TaxationSystemVisibleProperty, value); }
        }
        public static readonly DependencyProperty TaxationSystemVisibleProperty = Register(o => o.TaxationSystemVisible);

        /// <summary>
        /// Варианты настроек открытия денежного ящика
        /// </summary>
        public bool CashDrawerOptionsVisible
        {
            get { return (bool)GetValue(CashDrawerOptionsVisibleProperty); }
            set { SetValue(CashDrawerOptionsVisibleProperty, value); }
        }
        public static readonly DependencyProperty CashDrawerOptionsVisibleProperty = Register(o => o.CashDrawerOptionsVisible);

        /// <summary>
        /// Настройка выгрузки внезмного расчета во внешнюю кассу
        /// </summary>
        public bool UploadSchemeVisible
        {
            get { return (bool)GetValue(UploadSchemeVisibleProperty); }
            set { SetValue(UploadSchemeVisibleProperty, value); }
        }
        public static readonly DependencyProperty UploadSchemeVisibleProperty = Register(o => o.UploadSchemeVisible);

        /// <summary>
        /// Признак видимости кнопки "Удалить"
        /// </summary>
        public bool RemoveButtonVisible
        {
            get { return (bool)GetValue(RemoveButtonVisibleProperty); }
            set { SetValue(RemoveButtonVisibleProperty, value); }
        }
        public static readonly DependencyProperty RemoveButtonVisibleProperty = Register(o => o.RemoveButtonVisible);

        /// <summary>
        /// Признак видимости кнопки "Изменить модель"
        /// </summary>
        public bool ChangeModelVisible
        {
            get { return (bool)GetValue(ChangeModelVisibleProperty); }
            set { SetValue(ChangeModelVisibleProperty, value); }
        }
        public static readonly DependencyProperty ChangeModelVisibleProperty = Register(o => o.ChangeModelVisible);

        /// <summary>
        /// Признак того, что имя устройства правильное.
        /// </summary>
        public bool IsValidName
        {
            get { return (bool)GetValue(IsValidNameProperty); }
        }
        /// <summary>
        /// Read-only flags are written through their private keys by the tracker below, so the
        /// public properties offer getters only.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidNamePropertyKey = RegisterReadOnly(
            o => o.IsValidName, false);
        public static readonly DependencyProperty IsValidNameProperty = IsValidNamePropertyKey.DependencyProperty;

        /// <summary>
        /// Признак того, что IP-адрес кассового аппарата правильный.
        /// </summary>
        public bool IsValidHostAddress
        {
            get { return (bool)GetValue(IsValidHostAddressProperty); }
        }
        private static readonly DependencyPropertyKey IsValidHostAddressPropertyKey = RegisterReadOnly(
            o => o.IsValidHostAddress, false);
        public static readonly DependencyProperty IsValidHostAddressProperty = IsValidHostAddressPropertyKey.DependencyProperty;

        /// <summary>
        /// Признак того, что номер кассового аппарата правильный.
        /// </summary>
        public bool IsValidCashNumber
        {
            get { return (bool)GetValue(IsValidCashNumberProperty); }
        }
        private static readonly DependencyPropertyKey IsValidCashNumberPropertyKey = RegisterReadOnly(
            o => o.IsValidCashNumber, false);
        public static readonly DependencyProperty IsValidCashNumberProperty = IsValidCashNumberPropertyKey.DependencyProperty;

        /// <summary>
        /// Признак того, что все входные значения правильны.
        /// </summary>
        public bool IsValidInput
        {
            get { return (bool)GetValue(IsValidInputProperty); }
        }
        private static readonly DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly(
            o => o.IsValidInput, false);
        public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

        /// <summary>
        /// Each flag is recomputed when a property listed after it changes. IsValidName follows
        /// Name, IsValidHostAddress follows HostAddress and HostAddressVisible, IsValidCashNumber
        /// follows CashNumber, and IsValidInput follows the other three flags. The static tracker
        /// is shared by all instances and attached to each one by StartTracking.
        /// </summary>
        private static readonly DependenciesTracker<CashRegisterEditModel> Tracker =
            new DependenciesTracker<CashRegisterEditModel>()
                .AddDependency(IsValidNamePropertyKey, c => c.CalculateIsValidName(), NameProperty)
                .AddDependency(IsValidHostAddressPropertyKey, 
                    c => c.CalculateIsValidHostAddress(), 
                    HostAddressProperty, HostAddressVisibleProperty)
                .AddDependency(IsValidCashNumberPropertyKey, c => c.CalculateIsValidCashNumber(), CashNumberProperty)
                .AddDependency(IsValidInputPropertyKey, 
                    c => c.CalculateIsValidInput(), 
                    IsValidInputProperty, IsValidNameProperty, IsValidHostAddressProperty, IsValidCashNumberProperty);

        #endregion

        #region Methods

        /// <summary>
        /// Writes the form back to the device in a fixed order: name and autorun, then fields
        /// common to every driver, settlement places, payment and tax mappings, and finally
        /// driver-specific fields chosen by the type of Device.Settings. The first matching case
        /// wins, so a settings class derived from one listed earlier is handled by the earlier
        /// case.
        /// </summary>
        private void SaveSettings()
        {
            Device.Name = new LocalizableValue(Name);
            // Autorun is written only when driver settings exist. With null settings, the type
            // switch below matches no case.
            if (Device.Settings != null)
            {
                Device.Settings.Autorun = Autorun;
            }

            var cashRegister = Device;
            if (cashRegister != null)
            {
                cashRegister.FullCheque = PrintFullCheque;
                cashRegister.PrintNds = PrintVat;
                cashRegister.Number = CashNumber;
                // Drawers are replaced, not merged: the device list is cleared and refilled from
                // the edited collection.
                cashRegister.CashDrawers.Clear();
                cashRegister.CashDrawers.AddRange(CashDrawers);
                cashRegister.CheckCashDrawer = CashDrawerDenyIfOpen;
                // Every device gets the edited width as CharCount. For an external device,
                // SaveCustomSettings copies this value into Font0Width.
                cashRegister.CharCount = ChequeTextChars;
                cashRegister.PrintOrderNumber = PrintOrderNumber;
                cashRegister.CloseEncashmentSetup = CloseEncashmentSetup.ConvertTo();
                // With no version selected, the device gets a null protocol version.
                cashRegister.OfdProtocolVersion = OfdVersion?.OfdProtocolVersion;
                SaveSettlementPlaces();
                SavePaymentTypes();
                SaveTaxCategories();
            }

            switch (Device.Settings)
            {
                case PrimFRDriverSettings _:
                {
                    var settings = (PrimFRDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    break;
                }
                case AzimuthPrimDriverSettings _:
                {
                    var settings = (AzimuthPrimDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    break;
                }
                case AzimuthFnPrimDriverSettings _:
                {
                    var settings = (AzimuthFnPrimDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    settings.OfdProtocolVersion = OfdVersion.OfdProtocolVersion;
                    settings.Font0Width = ChequeTextChars;
                    cashRegister.CharCount = ChequeTextChars;
                    settings.TaxationSystem = TaxationSystem.ConvertToBrarovo();
                    break;
                }
                case PilotFP410KDriverSettings _:
                {
                    var settings = (PilotFP410KDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    break;
                }
                case Maria301DriverSettings _:
                {
                    var settings = (Maria301DriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    settings.AccessKey = Password;
                    break;
                }
                case ArtSoftFiscalRegisterDriverSettings _:
                {
                    var settings = (ArtSoftFiscalRegisterDriverSettings) Device.Settings;
                    settings.ConnectionInterface = PortType.ToConnectionInterface();
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    settings.HostAddress = HostAddress;
                    settings.HostPort = HostPort;
                    // A settings object that is also CheckboxDriverSettings gets protocol type 2.
                    // Any other takes the chosen model's list index, which ReadSettings used to
                    // pick that model.
                    settings.ProtocolType = settings is CheckboxDriverSettings ? 2 : ModelInfo.Index;
                    settings.CustomerDisplaySettings = SaveCustomerDisplaySettings();
                    cashRegister.UseCustomerDisplay = CustomerDisplay;
                    break;
                }
                case ShtrihDriverSettings _:
                {
                    var settings = (ShtrihDriverSettings)Device.Settings;
                    settings.ConnectionInterface = PortType.ToConnectionInterface();
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    settings.HostAddress = HostAddress;
                    settings.HostPort = HostPort;
                    // A password that does not parse as an integer is stored as 30. For example,
                    // "0030" becomes 30, and "abc" is stored as 30 as well.
                    settings.Password = int.TryParse(Password, out int pass) ? pass : 30;
                    // Needs a selected drawer option. ReadSettings sets one for this driver by
                    // falling back to the first entry.
                    settings.DrawerOptions = CashDrawerOptions.Index;
                    cashRegister.PrintChange = ChequeTextPrintChange;
                    cashRegister.PrintOrderNumber = PrintOrderNumber;
                    settings.UseSlipDoc = (SlipDocument ? 1 : 0);
                    settings.OfdProtocolVersion = OfdVersion.OfdProtocolVersion;
                    settings.Font0Width = ChequeTextChars;
                    break;
                }
                case SparkDriverSettings _:
                {
                    var settings = (SparkDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    settings.CashNumber = CashNumber;
                    settings.Font0Width = ChequeTextChars;
                    settings.AccessKey = Password;
                    settings.RestaurantPrintOption = RestaurantPrintOption.ConvertToBrarovo();
                    settings.PrepayRegisterId = PrepayRegisterId;
                    break;
                }
                case SparkFnDriverSettings _:
                {
                    var settings = (SparkFnDriverSettings)Device.Settings;
                    settings.Font0Width = ChequeTextChars;
                    settings.AccessKey = Password;
                    settings.OfdProtocolVersion = OfdVersion.OfdProtocolVersion;
                    break;
                }
                case MercuryDriverSettings _:
                {
                    var settings = (MercuryDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    settings.CashNumber = CashNumber;
                    settings.AccessKey = Password;
                    settings.DrawerOptions = CashDrawerOptions.Index;
                    break;
                }
                case Mercury130DriverSettings _:
                {
                    var settings = (Mercury130DriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    settings.CashNumber = CashNumber;
                    settings.CashDrawerCRPort = (uint)CashDrawerCrPort == 0 ? 0 : 1;
                    settings.CashDrawerCOMPort = CashDrawerComPort;
                    break;
                }
                case DatecsDriverSettings _:
                {
                    var settings = (DatecsDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    Device.CharCount = ChequeTextChars;
                    break;
                }
                case AtolDriverSettings _:
                {
                    var settings = (AtolDriverSettings)Device.Settings;
                    settings.ConnectionInterface = PortType.ToConnectionInterface();
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    settings.HostAddress = HostAddress;
                    settings.HostPort = HostPort;
                    settings.OfdProtocolVersion = OfdVersion.OfdProtocolVersion;
                    // A blank or whitespace-only password turns the access key off and stores an
                    // empty key. Any other text is stored as typed, spaces included.
                    settings.UseAccessKey = !string.IsNullOrWhiteSpace(Password);
                    settings.AccessKey = settings.UseAccessKey
                        ? Password
                        : string.Empty;
                    // UModel receives the model id, because Atol entries use that id as index,
                    // matching the lookup in ReadSettings.
                    settings.UModel = ModelInfo.Index;
                    break;
                }
                case IcsDriverSettings _:
                {
                    var settings = (IcsDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    break;
                }
                case IksSpsDriverSettings _:
                {
                    var settings = (IksSpsDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    // A PIN that is not a valid integer is stored as 0.
                    settings.CashierPin = int.TryParse(Password, out int cashierPin) ? cashierPin : 0;
                    settings.CustomerDisplaySettings = SaveCustomerDisplaySettings();
                    // The device-level flag follows the display settings just saved, so it equals
                    // CustomerDisplay.
                    cashRegister.UseCustomerDisplay = settings.CustomerDisplaySettings.IsEnabled;
                    break;
                }
                case PosnetDriverSettings _:
                {
                    var settings = (PosnetDriverSettings)Device.Settings;
                    settings.ConnectionInterface = PortType.ToConnectionInterface();
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    settings.HostAddress = HostAddress;
                    settings.HostPort = HostPort;
                    settings.CodePage = CodePage;
                    settings.CashNumber = CashNumber;
                    settings.CustomerDisplaySettings = SaveCustomerDisplaySettings();
                    cashRegister.UseCustomerDisplay = settings.CustomerDisplaySettings.IsEnabled;
                    break;
                }
                case PosnetThermalDriverSettings _:
                {
                    var settings = (PosnetThermalDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    break;
                }
                case PiritDriverSettings _:
                {
                    var settings = (PiritDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    break;
                }
                case PiritFnDriverSettings _:
                {
                    var settings = (PiritFnDriverSettings)Device.Settings;
                    settings.ConnectionInterface = PortType.ToConnectionInterface();
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    settings.HostAddress = HostAddress;
                    settings.HostPort = HostPort;
                    settings.Font0Width = ChequeTextChars;
                    settings.Font0Attribute = ChequeTextAttributes;
                    settings.OfdProtocolVersion = OfdVersion.OfdProtocolVersion;
                    settings.CodePage = CodePage;
                    settings.TaxationSystem = TaxationSystem.ConvertToBrarovo();
                    break;
                }
                case BrioFisFm32DriverSettings _:
                {
                    var settings = (BrioFisFm32DriverSettings)Device.Settings;
                    settings.Font0Width = ChequeTextChars;
                    settings.Font0Attribute = ChequeTextAttributes;
                    settings.CustomerDisplaySettings = SaveCustomerDisplaySettings();
                    cashRegister.UseCustomerDisplay = CustomerDisplay;
                    break;
                }
                case AlposAf01DriverSettings _:
                {
                    var settings = (AlposAf01DriverSettings)Device.Settings;
                    settings.Font0Width = ChequeTextChars;
                    settings.CustomerDisplaySettings = SaveCustomerDisplaySettings();
                    cashRegister.UseCustomerDisplay = CustomerDisplay;
                    ((AlposAf01Driver)Device.Driver).UploadExternalDataInMainCash = UploadScheme == UploadScheme.MainCash;
                    break;
                }
                case OPOSRegisterDriverSettings _:
                {
                    var settings = (OPOSRegisterDriverSettings)Device.Settings;
                    settings.RegisterName = OposName;
                    break;
                }
                case EmpirijaDriverSettings _:
                {
                    var settings = (EmpirijaDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.BaudRate = BaudRate;
                    break;
                }
                case UnisystemDriverSettings _:
                {
                    var settings = (UnisystemDriverSettings)Device.Settings;
                    settings.PortNumber = PortNumber;
                    settings.AccessKey = Password;
                    break;
                }
            }
        }

        /// <summary>
        /// Runs for external devices only, and only after SaveSettings. The width written to
        /// Font0Width is Device.CharCount, which SaveSettings has just set from ChequeTextChars.
        /// </summary>
        private void SaveCustomSettings()
        {
            if (!Device.IsExternal())
                return;

            var externalDeviceSettings = (ExternalCashRegisterSettings)Device.Settings;

            // If the device had no width setting, the per-instance fallback holding 42 is attached
            // instead of the edited width.
            if (externalDeviceSettings.Font0Width != null)
            {
                externalDeviceSettings.Font0Width.Value = Device.CharCount;
            }
            else
            {
                externalDeviceSettings.Font0Width = cashRegisterDefaultFont0Width;
            }

            // Keeps the selected version among the stored values: a missing name is added first.
            // IsDefault is then set on every value whose name matches and cleared on the rest, so
            // the choice reads back as the default. Example: values 1.0 (default) and 1.05 with
            // 1.05 selected end with only 1.05 flagged.
            if (externalDeviceSettings.OfdProtocolVersion != null &&
                externalDeviceSettings.OfdProtocolVersion.Values.All(versionSetting => versionSetting.Name != OfdVersion.OfdProtocolVersion))
            {
                externalDeviceSettings.OfdProtocolVersion.Values.Add(new ExternalDeviceCustomEnumSettingValue
                {
                    IsDefault = true,
                    Label = OfdVersion.Caption,
                    Name = OfdVersion.OfdProtocolVersion
                });
            }

            externalDeviceSettings.OfdProtocolVersion?.Values.ForEach(versionSetting => versionSetting.IsDefault = versionSetting.Name == OfdVersion.OfdProtocolVersion);

            Device.CustomerDisplaySettings = SaveCustomerDisplaySettings();

            // Custom settings are written last, through the extension on the list, into the same
            // settings object.
            CustomSettings.SaveCustomSettings(externalDeviceSettings);
        }

        /// <summary>
        /// An empty row list leaves the existing mappings untouched; otherwise all mappings are
        /// rebuilt, one per row. A row whose register name equals the localized default label is
        /// saved as the default non-cash mapping, with null register id and name.
        /// </summary>
        private void SavePaymentTypes()
        {
            if (PaymentTypeDataSourceItems.IsEmpty())
            {
                return;
            }
            Device.PaymentTypeToRegisterIdMappings.Clear();
            foreach (var paymentTypeDataSourceItem in PaymentTypeDataSourceItems)
            {
                var isDefault = paymentTypeDataSourceItem.PaymentTypeRegisterName == HardwareSetupLocalResources.DefaultValue;
                Device.PaymentTypeToRegisterIdMappings.Add(new PaymentTypeToRegisterIdMapping
                {
                    PaymentType = paymentTypeDataSourceItem.PaymentType,
                    RegisterId = isDefault ? null : paymentTypeDataSourceItem.PaymentTypeRegister.RegisterId,
                    IsDefaultNonCash = isDefault,
                    RegisterName = isDefault ? null : paymentTypeDataSourceItem.PaymentTypeRegister.RegisterName,
                });
            }
        }

        /// <summary>
        /// As with payment types, an empty list keeps the existing mappings and anything else
        /// rebuilds them. The no-category row added by LoadTaxDataSource is saved with a null
        /// category id and zero VAT, which GetTaxMapping later matches through a null id.
        /// </summary>
        private void SaveTaxCategories()
        {
            if (TaxCategoryDataSourceItems.IsEmpty())
            {
                return;
            }
            Device.TaxCategoryToTaxItemMapping.Clear();
            foreach (var taxCategoryDataSourceItem in TaxCategoryDataSourceItems)
            {
                var taxCategory = taxCategoryDataSourceItem.TaxCategory != null
                    ? new TaxCategoryToTaxItemMapping(
                        taxCategoryDataSourceItem.TaxCategory.Id,
                        taxCategoryDataSourceItem.TaxCategory.VatPercent,
                        taxCategoryDataSourceItem.TaxItem)
                    : new TaxCategoryToTaxItemMapping(
                        null,
                        decimal.Zero,
                        taxCategoryDataSourceItem.TaxItem);
                Device.TaxCategoryToTaxItemMapping.Add(taxCategory);
            }
        }

        /// <summary>
        /// The pickup place is dropped entirely when both parts are empty; otherwise each empty
        /// part is stored as null. The courier place is always written, with null for any part set
        /// to FromCashRegister, which the constructor reads back as FromCashRegister.
        /// </summary>
        private void SaveSettlementPlaces()
        {
            if (PickupDeliveryAddress.IsNullOrEmpty() && PickupDeliveryPlace.IsNullOrEmpty())
            {
                Device.CommonSettlementPlace = null;
            }
            else
            {
                Device.CommonSettlementPlace = new SettlementPlace()
                {
                    Address = PickupDeliveryAddress.IsNullOrEmpty() ? null : PickupDeliveryAddress,
                    Place = PickupDeliveryPlace.IsNullOrEmpty() ? null : PickupDeliveryPlace,
                };
            }
            Device.DeliveryByCourierSettlementPlace = new SettlementPlace
            {
                Address = CourierSettlementAddress == CourierSettlementType.FromCashRegister
                    ? null
                    : CourierSettlementAddress.ConvertToString(),
                Place = CourierSettlementPlace == CourierSettlementType.FromCashRegister
                    ? null
                    : CourierSettlementPlace.ConvertToString()
            };
        }

        /// <summary>
        /// The order matters: SaveCustomSettings reads Device.CharCount, which SaveSettings sets.
        /// </summary>
        public void Save()
        {
            SaveSettings();
            SaveCustomSettings();
        }

        #endregion

        #region Property changed

        /// <summary>
        /// COM shows the port number and baud rate and hides the host fields; any other port type
        /// does the reverse. Hiding the host address also makes IsValidHostAddress true through the
        /// tracker.
        /// </summary>
        private void PortTypePropertyChanged()
        {
            if (PortType == CashRegisterPortType.Com)
            {
                PortNumberVisible = true;
                BaudRateVisible = true;
                HostAddressVisible = false;
                HostPortVisible = false;
            }
            else
            {
                PortNumberVisible = false;
                BaudRateVisible = false;
                HostAddressVisible = true;
                HostPortVisible = true;
            }
        }

        private static void PortTypeChanged_UpdateCache(CashRegisterEditModel self, DpChangedEventArgs<CashRegisterPortType> e)
        {
            self.PortTypePropertyChanged();
        }

        /// <summary>
        /// Choosing a model resets the OFD version: OfdVersionInfo100 when the model supports OFD,
        /// OfdVersionInfoNone otherwise. The selector is enabled only for OFD models, and the
        /// OfdVersion assignment fires OfdVersionPropertyChanged in turn.
        /// </summary>
        private void ModelPropertyChanged()
        {
            OfdVersion = ModelInfo.OfdSupported
                ? OfdVersion.OfdVersionInfo100
                : OfdVersion.OfdVersionInfoNone;
            OfdVersionEnabled = ModelInfo.OfdSupported;
        }

        private static void ModelInfoChanged_UpdateCache(CashRegisterEditModel self, DpChangedEventArgs<CashRegisterModelInfo> e)
        {
            self.ModelPropertyChanged();
        }

        /// <summary>
        /// Controls the full-cheque option. For external devices, "1.0" enables the checkbox and
        /// any other version disables it and ticks it. Otherwise nothing happens until a model is
        /// set; then a switch to "1.05" from another version disables and ticks it, any other
        /// change enables it, and the selector follows the model. Example: 1.0 to 1.05 locks it on,
        /// and 1.05 back to 1.0 unlocks it while it stays ticked.
        /// </summary>
        private void OfdVersionPropertyChanged(DpChangedEventArgs<OfdVersion> e)
        {
            const string fullChequeMandatoryVersion = "1.0";
            const string fullChequeMandatory = "1.05";

            if (Device.IsExternal())
            {
                if (e.NewValue.OfdProtocolVersion == fullChequeMandatoryVersion)
                {
                    PrintFullChequeEnabled = true;
                }
                else
                {
                    PrintFullChequeEnabled = false;
                    PrintFullCheque = true;
                }

                return;
            }
            
            if (ModelInfo != null)
            {
                if (e.NewValue.OfdProtocolVersion == fullChequeMandatory
                    && (e.OldValue.OfdProtocolVersion == null || e.OldValue.OfdProtocolVersion != fullChequeMandatory))
                {
                    PrintFullChequeEnabled = false;
                    PrintFullCheque = true;
                }
                else
                {
                    PrintFullChequeEnabled = true;
                }

                OfdVersionEnabled = ModelInfo.OfdSupported;
            }
        }

        private static void OfdVersionChanged_UpdateCache(CashRegisterEditModel self, DpChangedEventArgs<OfdVersion> e)
        {
            self.OfdVersionPropertyChanged(e);
        }

        #endregion

        #region Access checking

        private bool CalculateIsValidInput()
        {
            // Input counts as valid only when the name, the host address and the cash number all
            // pass.
            return IsValidName && IsValidHostAddress && IsValidCashNumber;
        }

        private bool CalculateIsValidName()
        {
            // A name is valid when it has at least one non-whitespace character and at most 100
            // characters. For example, "  " fails, and so does a 101-character name.
            return !Name.IsNullOrWhiteSpace()
                   && Name.NullSafeLength() <= 100;
        }

        private bool CalculateIsValidHostAddress()
        {
            if (!HostAddressVisible)
            {
                return true;
            }
            return !HostAddress.IsNullOrWhiteSpace()
                   && Regex.IsMatch(HostAddress, @"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$");
        }

        private bool CalculateIsValidCashNumber()
        {
            // Valid when no value in the map equals the number. For example, if the service
            // returned 1 and 3, then 2 is valid and 3 is not.
            return !usedCashRegisterNumbersMap.Values.Contains(CashNumber);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds one row per payment type that prints a cheque and is not cash. When the device's
        /// IsOfdVersionHigher10 flag is set, only types in the CARD group remain. A row keeps its
        /// stored register only if a mapping exists and the device still reports that register id;
        /// otherwise it starts without a register.
        /// </summary>
        private IEnumerable<PaymentTypeWithRegister> LoadPaymentTypeDataSource()
        {
            var paymentTypesList = Services.Hardware.GetPaymentTypes();

            var dataSource = new List<PaymentTypeWithRegister>();

            foreach (var pt in paymentTypesList)
            {
                if (!pt.PrintCheque || pt.PaymentGroup.Equals(PaymentGroup.CASH))
                    continue;

                if (Device.IsOfdVersionHigher10 && !(pt.PaymentGroup.Equals(PaymentGroup.CARD) && !pt.PaymentGroup.Equals(PaymentGroup.NON_CASH)))
                    continue;

                var mapping = Device.PaymentTypeToRegisterIdMappings.FirstOrDefault(a => a.PaymentType.Equals(pt));

                if (mapping != null && Device.FiscalRegisterPaymentTypeInfo.Any(typeInfo => typeInfo.RegisterId == mapping.RegisterId))
                {
                    var registerId = mapping.RegisterId == "" ? CommonLocalResources.DefaultTaxName : mapping.RegisterId;
                    // Single throws unless the device reports exactly one register with this id.
                    var registerName = Device.FiscalRegisterPaymentTypeInfo.Single(o => o.RegisterId == registerId).RegisterName;
                    dataSource.Add(new PaymentTypeWithRegister(pt, registerId, registerName));
                }

                else
                {
                    dataSource.Add(new PaymentTypeWithRegister(pt));
                }
            }
            return dataSource;
        }

        /// <summary>
        /// Returns one row per tax category plus a final row without a category. Each row takes its
        /// mapped tax item when the device still reports a tax with that id, or else a shared
        /// default item with empty id and zero percent. The Select is lazy, and the constructor
        /// materializes it once.
        /// </summary>
        private IEnumerable<TaxWithRegister> LoadTaxDataSource()
        {
            var defaultTaxItem = new FiscalRegisterTaxItem
            {
                TaxId = string.Empty,
                TaxPercent = decimal.Zero,
                IsTaxable = false,
                TaxName = HardwareSetupLocalResources.DefaultValue
            };
            // The appended null stands for the no-category row. It matches a mapping whose
            // category id is null.
            var taxCategoryList = Services.Hardware.GetTaxCategories().Concat(EnumerableEx.Return<TaxCategory>(null));
            return taxCategoryList.Select(taxCategoryEntity =>
            {
                var mapping = GetTaxMapping(Device, taxCategoryEntity?.Id);
                var taxItem = mapping != null && Device.TaxItems.Any(item => item.TaxId == mapping.TaxItem.TaxId)
                    ? mapping.TaxItem
                    : defaultTaxItem;

                return new TaxWithRegister(taxCategoryEntity, taxItem);
            });
        }

        private static TaxCategoryToTaxItemMapping GetTaxMapping(CashRegister cashRegister, Guid? taxCategoryId)
        {
            // Returns the first mapping with that category id, or null when none matches. A null
            // id finds the no-category mapping.
            return cashRegister.TaxCategoryToTaxItemMapping.FirstOrDefault(item => item.TaxCategoryId == taxCategoryId);
        }

        /// <summary>
        /// Refreshes the device's payment register and tax lists before the constructor builds rows
        /// from them. External devices take both lists from their settings, other devices from a
        /// successful QueryInfoResult. Any other result leaves both lists as stored.
        /// </summary>
        private void CashRegisterQueryInfo(AgentPostResult requestResult)
        {
            if (Device.IsExternal())
            {
                var externalDeviceSettings = (ExternalCashRegisterSettings)Device.Settings;

                var paymentTypesInfo = externalDeviceSettings.FiscalRegisterPaymentItems
                    .Select(pt => new FiscalRegisterPaymentTypeInfo { RegisterId = pt.PaymentId, RegisterName = pt.PaymentName });

                var taxesInfo = externalDeviceSettings.FiscalRegisterTaxItems
                    .Select(ti => new FiscalRegisterTaxItem
                    {
                        TaxId = ti.TaxId,
                        IsTaxable = ti.IsTaxable,
                        IsCalculated = ti.IsCalculated,
                        TaxPercent = ti.TaxPercent,
                        TaxName = ti.TaxName
                    });

                // Both lists are replaced, not merged. The tax list starts with a default row with
                // empty id and zero percent, matching the default item that LoadTaxDataSource
                // uses.
                Device.FiscalRegisterPaymentTypeInfo.Clear();
                Device.FiscalRegisterPaymentTypeInfo.AddRange(paymentTypesInfo);
                Device.TaxItems.Clear();
                Device.TaxItems.Add(new FiscalRegisterTaxItem()
                {
                    TaxId = string.Empty,
                    TaxPercent = decimal.Zero,
                    IsTaxable = false,
                    TaxName = HardwareSetupLocalResources.DefaultValue
                });
                Device.TaxItems.AddRange(taxesInfo);

                return;
            }

            if (!(requestResult is QueryInfoResult queryInfoResult) || !queryInfoResult.Success)
            {
                return;
            }
            
            Device.FiscalRegisterPaymentTypeInfo.Clear();
            Device.FiscalRegisterPaymentTypeInfo.AddRange(queryInfoResult.PaymentTypesInfo);
            // Checked before TaxItems is cleared, so on failure the tax list stays as stored while
            // the payment info has already been replaced. The check keeps the empty id unique to
            // the default row inserted below.
            if (queryInfoResult.TaxesInfo.Any(item => string.IsNullOrEmpty(item.TaxId)))
            {
                throw new InvalidOperationException("TaxId must NOT be empty");
            }
            Device.TaxItems.Clear();
            Device.TaxItems.Add(new FiscalRegisterTaxItem
            {
                TaxId = string.Empty,
                TaxPercent = decimal.Zero,
                IsTaxable = false,
                TaxName = HardwareSetupLocalResources.DefaultValue
            });
            Device.TaxItems.AddRange(queryInfoResult.TaxesInfo);
        }

        #endregion
    }
}

/*
 * Builds the editable state of one cash register for a settings form. The constructor copies the
 * device and its driver settings into dependency properties and decides, per concrete settings
 * type, which fields are visible or enabled. It then loads payment-type and tax-category mappings.
 * ReadSettings runs first, ReadCustomSettingsIfRequired overrides values for external devices, and
 * CashRegisterQueryInfo refreshes the device's register and tax lists before the data sources are
 * built from them. Three change callbacks keep the port, model and OFD fields consistent while
 * editing, and a static tracker recomputes the IsValid flags once tracking starts at the end of
 * the constructor. Save writes everything back into the same Device and Settings objects: standard
 * fields first, then external custom settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.MVCFramework;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hardware;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CustomSettings;
using IxteMex.Localization.Resources;
using IxteMex.Model.Hardware;

namespace IxteMex.Model {
    /// <summary>
    /// Holds one CashRegister and its DeviceSettings and edits both in place. Edited values reach
    /// them only through Save, but the constructor's load steps already replace the device's
    /// register and tax lists, and one settings branch writes Device.FullCheque.
    /// </summary>
    internal class CashRegisterEditModel : DisposableModelBase<CashRegisterEditModel>, ICashRegisterEditModel {

        /// <summary>
        /// Marker value -1. CharCount uses it to mean "ask the driver", LocalId is compared against
        /// it, and one branch stores it as BaudRate when the baud rate field is hidden.
        /// </summary>
        private const int UndefinedValue = -1;

        /// <summary>
        /// Character count used for an external device whose settings carry no Font0Width value.
        /// </summary>
        private const int CashRegisterDefaultCharCount = 42;

        /// <summary>
        /// Assigned, as this very instance, to an external device's Font0Width when that setting is
        /// absent at save time. It carries the value 42 and the range 10 to 100, not the edited
        /// character count.
        /// </summary>
        private readonly ExternalDeviceNumberSetting cashRegisterDefaultFont0Width = new ExternalDeviceNumberSetting(
            "Font0Width",
            HardwareSetupLocalResources.CashRegisterChequeTextChars,
            ExternalDeviceNumberSettingKind.INTEGER) {
                Value = CashRegisterDefaultCharCount,
                MaxValue = 100,
                MinValue = 10
            };

        /// <summary>
        /// Filled once in the constructor from the hardware service, with the loaded CashNumber as
        /// the argument. Only its values are read, by CalculateIsValidCashNumber.
        /// </summary>
        private readonly IDictionary<Guid, int> usedCashRegisterNumbersMap;

        #region Dependency Properties

        /// <summary>
        /// Each property is registered through the base class Register helper from the wrapper
        /// expression. Name is also a trigger for IsValidName in Tracker.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty NameProperty = Register<string>(o => o.Name);

        [UsedImplicitly]
        public static readonly DependencyProperty AutorunProperty = Register<bool>(o => o.Autorun);

        /// <summary>
        /// Holds the same object passed to the constructor. ReadSettings and SaveSettings switch on
        /// its runtime type.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty SettingsProperty = Register<DeviceSettings>(o => o.Settings);

        [UsedImplicitly]
        public static readonly DependencyProperty SettingsTypeProperty = Register<CashRegisterSettingsType>(o => o.SettingsType);

        /// <summary>
        /// Chooses between leaving the courier address empty (FromCashRegister) and an actual
        /// address. It is derived from, and saved back to, Device.DeliveryByCourierSettlementPlace.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty CourierSettlementAddressProperty = Register<CourierSettlementType>(o => o.CourierSettlementAddress);

        [UsedImplicitly]
        public static readonly DependencyProperty CourierSettlementPlaceProperty = Register<CourierSettlementType>(o => o.CourierSettlementPlace);

        /// <summary>
        /// Registered with PortTypeChanged_UpdateCache, so every change flips the COM fields and
        /// the TCP/IP fields between visible and hidden.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty PortTypeProperty = Register<CashRegisterPortType>(o => o.PortType,
                                                                                                    PortTypeChanged_UpdateCache);

        [UsedImplicitly]
		public static readonly DependencyProperty PortNumberProperty = Register<int>(o => o.PortNumber);

        [UsedImplicitly]
		public static readonly DependencyProperty BaudRateProperty = Register<int>(o => o.BaudRate);

        [UsedImplicitly]
		public static readonly DependencyProperty HostAddressProperty = Register<string>(o => o.HostAddress);

        [UsedImplicitly]
		public static readonly DependencyProperty HostPortProperty = Register<int>(o => o.HostPort);

        [UsedImplicitly]
		public static readonly DependencyProperty PasswordProperty = Register<string>(o => o.Password);

        [UsedImplicitly]
		public static readonly DependencyProperty OposNameProperty = Register<string>(o => o.OposName);

        /// <summary>
        /// CashNumber is a trigger for IsValidCashNumber, so each edit re-checks it against the
        /// numbers already taken.
        /// </summary>
        [UsedImplicitly]
		public static readonly DependencyProperty CashNumberProperty = Register<int>(o => o.CashNumber);

        /// <summary>
        /// Registered with OfdVersionChanged_UpdateCache. Assigning it during loading therefore
        /// also adjusts PrintFullCheque and its enabled flag.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty OfdVersionProperty = Register<OfdVersion>(o => o.OfdVersion,
                                                                                            OfdVersionChanged_UpdateCache);

        [UsedImplicitly]
		public static readonly DependencyProperty PrintFullChequeProperty = Register<bool>(o => o.PrintFullCheque);

        [UsedImplicitly]
		public static readonly DependencyProperty PrintVatProperty = Register<bool>(o => o.PrintVat);

		[UsedImplicitly]
		public static readonly DependencyProperty PrintOrderNumberProperty = Register<bool>(o => o.PrintOrderNumber);

		[UsedImplicitly]
		public static readonly DependencyProperty SlipDocumentProperty = Register<bool>(o => o.SlipDocument);

        /// <summary>
        /// Registered with ModelInfoChanged_UpdateCache. Assigning a model resets OfdVersion and
        /// OfdVersionEnabled from the model's OFD support.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty ModelInfoProperty = Register<CashRegisterModelInfo>(
            o => o.ModelInfo,
            ModelInfoChanged_UpdateCache);

        [UsedImplicitly]
        public static readonly DependencyProperty CustomerDisplayProperty = Register<bool>(o => o.CustomerDisplay);

        [UsedImplicitly]
        public static readonly DependencyProperty CustomerDisplayIdleTextProperty = Register<string>(o => o.CustomerDisplayIdleText);

        [UsedImplicitly]
        public static readonly DependencyProperty CustomerDisplayCharsProperty = Register<int>(o => o.CustomerDisplayChars);

        [UsedImplicitly]
        public static readonly DependencyProperty CustomerDisplayRowsProperty = Register<int>(o => o.CustomerDisplayRows);

        [UsedImplicitly]
        public static readonly DependencyProperty ChequeTextCharsProperty = Register<int>(o => o.ChequeTextChars);

        [UsedImplicitly]
        public static readonly DependencyProperty ChequeTextAttributesProperty = Register<int>(o => o.ChequeTextAttributes);

        [UsedImplicitly]
        public static readonly DependencyProperty CloseEncashmentSetupProperty = Register<CashRegisterCloseEncashmentSetup>(o => o.CloseEncashmentSetup);

        [UsedImplicitly]
        public static readonly DependencyProperty ChequeTextPrintChangeProperty = Register<bool>(o => o.ChequeTextPrintChange);

		[UsedImplicitly]
		public static readonly DependencyProperty RestaurantPrintOptionProperty = Register<RestaurantPrintOption>(o => o.RestaurantPrintOption);

        /// <summary>
        /// A copy of Device.CashDrawers made in ReadSettings. SaveSettings replaces the device list
        /// with its contents.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty CashDrawersProperty = Register<ObservableCollection<CashDrawerHolder>>(o => o.CashDrawers);

        [UsedImplicitly]
        public static readonly DependencyProperty CashDrawerCrPortProperty = Register<CashDrawerCrPort>(o => o.CashDrawerCrPort);

        [UsedImplicitly]
        public static readonly DependencyProperty CashDrawerComPortProperty = Register<int>(o => o.CashDrawerComPort);

        [UsedImplicitly]
        public static readonly DependencyProperty CashDrawerProperty = Register<int>(o => o.CashDrawer);

        [UsedImplicitly]
        public static readonly DependencyProperty CashDrawerDenyIfOpenProperty = Register<bool>(o => o.CashDrawerDenyIfOpen);

        [UsedImplicitly]
        public static readonly DependencyProperty CashDrawerOptionsProperty = Register<CashDrawerOptions>(o => o.CashDrawerOptions);

        /// <summary>
        /// Code page as text. The branches that load it fall back to the system default code page
        /// number when the stored value is null or empty.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty CodePageProperty = Register<string>(o => o.CodePage);

        [UsedImplicitly]
        public static readonly DependencyProperty PrepayRegisterIdProperty = Register<string>(o => o.PrepayRegisterId);

        [UsedImplicitly]
        public static readonly DependencyProperty TaxationSystemProperty = Register<TaxationSystem>(o => o.TaxationSystem);

        [UsedImplicitly]
        public static readonly DependencyProperty PickupDeliveryAddressProperty = Register<string>(o => o.PickupDeliveryAddress);

        [UsedImplicitly]
        public static readonly DependencyProperty PickupDeliveryPlaceProperty = Register<string>(o => o.PickupDeliveryPlace);

        [UsedImplicitly]
        public static readonly DependencyProperty UploadSchemeProperty = Register<UploadScheme>(o => o.UploadScheme);

        /// <summary>
        /// The Visible and Enabled flags below only drive the form. ReadSettings sets them per
        /// settings type, and PortTypePropertyChanged toggles the COM and host ones.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty PortTypeVisibleProperty = Register<bool>(o => o.PortTypeVisible);

        /// <summary>
        /// The two port-type Enabled flags carry an extra true argument at registration. Settings
        /// types limited to COM turn PortTypeTcpipEnabled off.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty PortTypeComEnabledProperty = Register<bool>(o => o.PortTypeComEnabled, true);

        /// <summary>
        /// Set to false by each branch whose device has only a COM connection.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty PortTypeTcpipEnabledProperty = Register<bool>(o => o.PortTypeTcpipEnabled, true);

        [UsedImplicitly]
        public static readonly DependencyProperty PortNumberVisibleProperty = Register<bool>(o => o.PortNumberVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty BaudRateVisibleProperty = Register<bool>(o => o.BaudRateVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty HostAddressVisibleProperty = Register<bool>(o => o.HostAddressVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty HostPortVisibleProperty = Register<bool>(o => o.HostPortVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty OposNameVisibleProperty = Register<bool>(o => o.OposNameVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty CashNumberVisibleProperty = Register<bool>(o => o.CashNumberVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty OfdVersionVisibleProperty = Register<bool>(o => o.OfdVersionVisible);

        /// <summary>
        /// Switched off when the selected model has no OFD support, by ModelPropertyChanged,
        /// OfdVersionPropertyChanged and the Atol-settings branch.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty OfdVersionEnabledProperty = Register<bool>(o => o.OfdVersionEnabled, true);

        [UsedImplicitly]
        public static readonly DependencyProperty PrintFullChequeVisibleProperty = Register<bool>(o => o.PrintFullChequeVisible);

        /// <summary>
        /// Turned off while the OFD version forces a full cheque, and by one load branch directly.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty PrintFullChequeEnabledProperty = Register<bool>(o => o.PrintFullChequeEnabled, true);

        [UsedImplicitly]
        public static readonly DependencyProperty PrintVatVisibleProperty = Register<bool>(o => o.PrintVatVisible);

        /// <summary>
        /// Turned off by the branches that also force PrintVat to true, so the checkbox shows a
        /// value the user cannot change.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty PrintVatEnabledProperty = Register<bool>(o => o.PrintVatEnabled, true);

		[UsedImplicitly]
		public static readonly DependencyProperty PrintOrderNumberVisibleProperty = Register<bool>(o => o.PrintOrderNumberVisible);

		[UsedImplicitly]
		public static readonly DependencyProperty SlipDocumentVisibleProperty = Register<bool>(o => o.SlipDocumentVisible);

		[UsedImplicitly]
		public static readonly DependencyProperty ModelNameVisibleProperty = Register<bool>(o => o.ModelNameVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty PasswordVisibleProperty = Register<bool>(o => o.PasswordVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty ChequeTextCharsVisibleProperty = Register<bool>(o => o.ChequeTextCharsVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty ChequeTextAttributesVisibleProperty = Register<bool>(o => o.ChequeTextAttributesVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty DrawerSettingsVisibleProperty = Register<bool>(o => o.DrawerSettingsVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty CashDrawerCrPortVisibleProperty = Register<bool>(o => o.CashDrawerCrPortVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty RestaurantPrintOptionVisibleProperty = Register<bool>(o => o.RestaurantPrintOptionVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty PrepayRegisterIdVisibleProperty = Register<bool>(o => o.PrepayRegisterIdVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty CashDrawerComPortVisibleProperty = Register<bool>(o => o.CashDrawerComPortVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty ChequeTextPrintChangeVisibleProperty = Register<bool>(o => o.ChequeTextPrintChangeVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty CustomerDisplayVisibleProperty = Register<bool>(o => o.CustomerDisplayVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty CodePageVisibleProperty = Register<bool>(o => o.CodePageVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty TaxationSystemVisibleProperty = Register<bool>(o => o.TaxationSystemVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty CashDrawerOptionsVisibleProperty = Register<bool>(o => o.CashDrawerOptionsVisible);

        [UsedImplicitly]
        public static readonly DependencyProperty UploadSchemeVisibleProperty = Register<bool>(o => o.UploadSchemeVisible);

        /// <summary>
        /// Each read-only key is written only through Tracker. The matching public property exposes
        /// it for reading and binding.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidNamePropertyKey = RegisterReadOnly<bool>(o => o.IsValidName);

        /// <summary>
        /// The public face of IsValidNamePropertyKey. It is listed as a trigger of IsValidInput.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty IsValidNameProperty = IsValidNamePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidHostAddressPropertyKey = RegisterReadOnly<bool>(o => o.IsValidHostAddress);

        [UsedImplicitly]
        public static readonly DependencyProperty IsValidHostAddressProperty = IsValidHostAddressPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidCashNumberPropertyKey = RegisterReadOnly<bool>(o => o.IsValidCashNumber);

        [UsedImplicitly]
        public static readonly DependencyProperty IsValidCashNumberProperty = IsValidCashNumberPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly<bool>(o => o.IsValidInput);

        [UsedImplicitly]
        public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

        /// <summary>
        /// Each AddDependency names the key to recompute, its calculation, and the properties whose
        /// change triggers it. HostAddressVisible is a trigger because the host check passes
        /// whenever the field is hidden, so switching the port type to COM revalidates it.
        /// IsValidInput combines the three other results. Tracking starts at the end of the
        /// constructor, after every property has been loaded.
        /// </summary>
        private static readonly DependenciesTracker<CashRegisterEditModel> Tracker
            = new DependenciesTracker<CashRegisterEditModel>()
                .AddDependency(IsValidNamePropertyKey,
                               c => c.CalculateIsValidName(),
                               NameProperty)
                .AddDependency(IsValidHostAddressPropertyKey,
                               c => c.CalculateIsValidHostAddress(),
                               HostAddressProperty,
                               HostAddressVisibleProperty)
                .AddDependency(IsValidCashNumberPropertyKey,
                               c => c.CalculateIsValidCashNumber(),
                               CashNumberProperty)
                .AddDependency(IsValidInputPropertyKey,
                               c => c.CalculateIsValidInput(),
                               IsValidInputProperty,
                               IsValidNameProperty,
                               IsValidHostAddressProperty,
                               IsValidCashNumberProperty);

        #endregion

        #region Dependency Property Callbacks

        /// <summary>
        /// Static callbacks receive the instance and forward to it. Port type handling ignores the
        /// old and new values and reads PortType directly.
        /// </summary>
        private static void PortTypeChanged_UpdateCache(CashRegisterEditModel self, DpChangedEventArgs<CashRegisterPortType> e) {
            self.PortTypePropertyChanged();
        }

        /// <summary>
        /// Passes the event arguments on, because OfdVersionPropertyChanged compares the old
        /// version with the new one.
        /// </summary>
        private static void OfdVersionChanged_UpdateCache(CashRegisterEditModel self, DpChangedEventArgs<OfdVersion> e) {
            self.OfdVersionPropertyChanged(e);
        }

        /// <summary>
        /// Forwards model changes. ModelPropertyChanged reads the new model from ModelInfo, not
        /// from the event arguments.
        /// </summary>
        private static void ModelInfoChanged_UpdateCache(CashRegisterEditModel self, DpChangedEventArgs<CashRegisterModelInfo> e) {
            self.ModelPropertyChanged();
        }

        #endregion

        #region Dependency Property Wrappers

		/// <summary>
		/// Typed CLR wrappers over the dependency properties. Setters go through SetValue, so the
		/// callbacks and the tracker triggers registered above run on assignment.
		/// </summary>
		public string Name {
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		public bool Autorun {
			get { return (bool) GetValue(AutorunProperty); }
			set { SetValue(AutorunProperty, value); }
		}

		public DeviceSettings Settings {
			get { return (DeviceSettings)GetValue(SettingsProperty); }
			set { SetValue(SettingsProperty, value); }
		}

        public CashRegisterSettingsType SettingsType {
            get { return (CashRegisterSettingsType) GetValue(SettingsTypeProperty); }
            set { SetValue(SettingsTypeProperty, value); }
        }

	    public CourierSettlementType CourierSettlementAddress {
			get { return (CourierSettlementType) GetValue(CourierSettlementAddressProperty); }
			set { SetValue(CourierSettlementAddressProperty, value); }
		}

		public CourierSettlementType CourierSettlementPlace {
			get { return (CourierSettlementType) GetValue(CourierSettlementPlaceProperty); }
			set { SetValue(CourierSettlementPlaceProperty, value); }
		}

		/// <summary>
		/// Setting this property from code, as ReadSettings does, runs PortTypePropertyChanged
		/// through the registered callback.
		/// </summary>
		public CashRegisterPortType PortType {
			get { return (CashRegisterPortType)GetValue(PortTypeProperty); }
			set { SetValue(PortTypeProperty, value); }
		}

		public int PortNumber {
			get { return (int)GetValue(PortNumberProperty); }
			set { SetValue(PortNumberProperty, value); }
		}

		public int BaudRate {
			get { return (int)GetValue(BaudRateProperty); }
			set { SetValue(BaudRateProperty, value); }
		}

		public string HostAddress {
			get { return (string)GetValue(HostAddressProperty); }
			set { SetValue(HostAddressProperty, value); }
		}

		public int HostPort {
			get { return (int)GetValue(HostPortProperty); }
			set { SetValue(HostPortProperty, value); }
		}

		public string Password {
			get { return (string)GetValue(PasswordProperty); }
			set { SetValue(PasswordProperty, value); }
		}

		public string OposName {
			get { return (string)GetValue(OposNameProperty); }
			set { SetValue(OposNameProperty, value); }
		}

		public int CashNumber
		{
			get { return (int) GetValue(CashNumberProperty); }
			set { SetValue(CashNumberProperty, value); }
		}

	    public OfdVersion OfdVersion {
			get { return (OfdVersion)GetValue(OfdVersionProperty); }
			set { SetValue(OfdVersionProperty, value); }
		}

	    public bool PrintFullCheque {
			get { return (bool) GetValue(PrintFullChequeProperty); }
			set { SetValue(PrintFullChequeProperty, value); }
		}

	    public bool PrintVat {
			get { return (bool) GetValue(PrintVatProperty); }
			set { SetValue(PrintVatProperty, value); }
		}

        public bool PrintOrderNumber {
            get { return (bool)GetValue(PrintOrderNumberProperty); }
            set { SetValue(PrintOrderNumberProperty, value); }
        }

		public bool SlipDocument {
			get { return (bool)GetValue(SlipDocumentProperty); }
			set { SetValue(SlipDocumentProperty, value); }
		}

        /// <summary>
        /// ModelInfo stays null for settings types that do not load a model list.
        /// OfdVersionPropertyChanged then skips its non-external branch.
        /// </summary>
        public CashRegisterModelInfo ModelInfo {
            get { return (CashRegisterModelInfo) GetValue(ModelInfoProperty); }
            set { SetValue(ModelInfoProperty, value); }
        }

        public bool CustomerDisplay {
            get { return (bool) GetValue(CustomerDisplayProperty); }
            set { SetValue(CustomerDisplayProperty, value); }
        }

        public string CustomerDisplayIdleText {
            get { return (string) GetValue(CustomerDisplayIdleTextProperty); }
            set { SetValue(CustomerDisplayIdleTextProperty, value); }
        }

        public int CustomerDisplayChars
        {
            get { return (int) GetValue(CustomerDisplayCharsProperty); }
            set { SetValue(CustomerDisplayCharsProperty, value); }
        }

        public int CustomerDisplayRows {
            get { return (int)GetValue(CustomerDisplayRowsProperty); }
            set { SetValue(CustomerDisplayRowsProperty, value); }
        }

        public int ChequeTextChars
        {
            get { return (int) GetValue(ChequeTextCharsProperty); }
            set { SetValue(ChequeTextCharsProperty, value); }
        }

        public int ChequeTextAttributes {
            get { return (int) GetValue(ChequeTextAttributesProperty); }
            set { SetValue(ChequeTextAttributesProperty, value); }
        }

        public CashRegisterCloseEncashmentSetup CloseEncashmentSetup {
            get { return (CashRegisterCloseEncashmentSetup) GetValue(CloseEncashmentSetupProperty); }
            set { SetValue(CloseEncashmentSetupProperty, value); }
        }

        public bool ChequeTextPrintChange {
            get { return (bool)GetValue(ChequeTextPrintChangeProperty); }
            set { SetValue(ChequeTextPrintChangeProperty, value); }
        }

        public RestaurantPrintOption RestaurantPrintOption {
            get { return (RestaurantPrintOption)GetValue(RestaurantPrintOptionProperty); }
            set { SetValue(RestaurantPrintOptionProperty, value); }
        }

        /// <summary>
        /// An observable copy, so the form can add and remove drawers without touching Device until
        /// Save.
        /// </summary>
        public ObservableCollection<CashDrawerHolder> CashDrawers {
            get { return (ObservableCollection<CashDrawerHolder>) GetValue(CashDrawersProperty); }
            set { SetValue(CashDrawersProperty, value); }
        }

        public CashDrawerCrPort CashDrawerCrPort {
            get { return (CashDrawerCrPort) GetValue(CashDrawerCrPortProperty); }
            set { SetValue(CashDrawerCrPortProperty, value); }
        }

        public int CashDrawerComPort {
            get { return (int) GetValue(CashDrawerComPortProperty); }
            set { SetValue(CashDrawerComPortProperty, value); }
        }

        public int CashDrawer {
            get { return (int) GetValue(CashDrawerProperty); }
            set { SetValue(CashDrawerProperty, value); }
        }

        public bool CashDrawerDenyIfOpen {
            get { return (bool) GetValue(CashDrawerDenyIfOpenProperty); }
            set { SetValue(CashDrawerDenyIfOpenProperty, value); }
        }

        public CashDrawerOptions CashDrawerOptions {
            get { return (CashDrawerOptions) GetValue(CashDrawerOptionsProperty); }
            set { SetValue(CashDrawerOptionsProperty, value); }
        }

        public string CodePage {
            get { return (string) GetValue(CodePageProperty); }
            set { SetValue(CodePageProperty, value); }
        }

        public string PrepayRegisterId {
            get { return (string) GetValue(PrepayRegisterIdProperty); }
            set { SetValue(PrepayRegisterIdProperty, value); }
        }

        public TaxationSystem TaxationSystem {
            get { return (TaxationSystem) GetValue(TaxationSystemProperty); }
            set { SetValue(TaxationSystemProperty, value); }
        }

        public string PickupDeliveryAddress {
            get { return (string) GetValue(PickupDeliveryAddressProperty); }
            set { SetValue(PickupDeliveryAddressProperty, value); }
        }

        public string PickupDeliveryPlace {
            get { return (string)GetValue(PickupDeliveryPlaceProperty); }
            set { SetValue(PickupDeliveryPlaceProperty, value); }
        }

        public UploadScheme UploadScheme {
            get { return (UploadScheme) GetValue(UploadSchemeProperty); }
            set { SetValue(UploadSchemeProperty, value); }
        }

        public bool PortTypeVisible {
            get { return (bool) GetValue(PortTypeVisibleProperty); }
            set { SetValue(PortTypeVisibleProperty, value); }
        }

        public bool PortTypeComEnabled {
            get { return (bool) GetValue(PortTypeComEnabledProperty); }
            set { SetValue(PortTypeComEnabledProperty, value); }
        }

        public bool PortTypeTcpipEnabled {
            get { return (bool) GetValue(PortTypeTcpipEnabledProperty); }
            set { SetValue(PortTypeTcpipEnabledProperty, value); }
        }

        public bool PortNumberVisible
        {
            get { return (bool) GetValue(PortNumberVisibleProperty); }
            set { SetValue(PortNumberVisibleProperty, value); }
        }

        public bool BaudRateVisible {
            get { return (bool) GetValue(BaudRateVisibleProperty); }
            set { SetValue(BaudRateVisibleProperty, value); }
        }

        public bool HostAddressVisible {
            get { return (bool) GetValue(HostAddressVisibleProperty); }
            set { SetValue(HostAddressVisibleProperty, value); }
        }

        public bool HostPortVisible {
            get { return (bool) GetValue(HostPortVisibleProperty); }
            set { SetValue(HostPortVisibleProperty, value); }
        }

        public bool OposNameVisible {
            get { return (bool) GetValue(OposNameVisibleProperty); }
            set { SetValue(OposNameVisibleProperty, value); }
        }

        public bool CashNumberVisible {
            get { return (bool) GetValue(CashNumberVisibleProperty); }
            set { SetValue(CashNumberVisibleProperty, value); }
        }

        public bool OfdVersionVisible {
            get { return (bool) GetValue(OfdVersionVisibleProperty); }
            set { SetValue(OfdVersionVisibleProperty, value); }
        }

        public bool OfdVersionEnabled {
            get { return (bool) GetValue(OfdVersionEnabledProperty); }
            set { SetValue(OfdVersionEnabledProperty, value); }
        }

        public bool PrintFullChequeVisible {
            get { return (bool) GetValue(PrintFullChequeVisibleProperty); }
            set { SetValue(PrintFullChequeVisibleProperty, value); }
        }

        public bool PrintFullChequeEnabled {
            get { return (bool) GetValue(PrintFullChequeEnabledProperty); }
            set { SetValue(PrintFullChequeEnabledProperty, value); }
        }

        public bool PrintVatVisible {
            get { return (bool) GetValue(PrintVatVisibleProperty); }
            set { SetValue(PrintVatVisibleProperty, value); }
        }

        public bool PrintVatEnabled {
            get { return (bool) GetValue(PrintVatEnabledProperty); }
            set { SetValue(PrintVatEnabledProperty, value); }
        }

		public bool PrintOrderNumberVisible {
			get { return (bool) GetValue(PrintOrderNumberVisibleProperty); }
			set { SetValue(PrintOrderNumberVisibleProperty, value); }
		}

		public bool SlipDocumentVisible {
			get { return (bool)GetValue(SlipDocumentVisibleProperty); }
			set { SetValue(SlipDocumentVisibleProperty, value); }
		}

		public bool ModelNameVisible {
			get { return (bool)GetValue(ModelNameVisibleProperty); }
			set { SetValue(ModelNameVisibleProperty, value); }
		}

        public bool PasswordVisible {
            get { return (bool) GetValue(PasswordVisibleProperty); }
            set { SetValue(PasswordVisibleProperty, value); }
        }

        public bool ChequeTextCharsVisible {
            get { return (bool) GetValue(ChequeTextCharsVisibleProperty); }
            set { SetValue(ChequeTextCharsVisibleProperty, value); }
        }

        public bool ChequeTextAttributesVisible {
            get { return (bool) GetValue(ChequeTextAttributesVisibleProperty); }
            set { SetValue(ChequeTextAttributesVisibleProperty, value); }
        }

        public bool DrawerSettingsVisible {
            get { return (bool) GetValue(DrawerSettingsVisibleProperty); }
            set { SetValue(DrawerSettingsVisibleProperty, value); }
        }

        public bool CashDrawerCrPortVisible {
            get { return (bool) GetValue(CashDrawerCrPortVisibleProperty); }
            set { SetValue(CashDrawerCrPortVisibleProperty, value); }
        }

        public bool RestaurantPrintOptionVisible {
            get { return (bool)GetValue(RestaurantPrintOptionVisibleProperty); }
            set { SetValue(RestaurantPrintOptionVisibleProperty, value); }
        }

        public bool PrepayRegisterIdVisible {
            get { return (bool) GetValue(PrepayRegisterIdVisibleProperty); }
            set { SetValue(PrepayRegisterIdVisibleProperty, value); }
        }

        public bool CashDrawerComPortVisible {
            get { return (bool) GetValue(CashDrawerComPortVisibleProperty); }
            set { SetValue(CashDrawerComPortVisibleProperty, value); }
        }

        public bool ChequeTextPrintChangeVisible {
            get { return (bool) GetValue(ChequeTextPrintChangeVisibleProperty); }
            set { SetValue(ChequeTextPrintChangeVisibleProperty, value); }
        }

        public bool CustomerDisplayVisible {
            get { return (bool) GetValue(CustomerDisplayVisibleProperty); }
            set { SetValue(CustomerDisplayVisibleProperty, value); }
        }

        public bool CodePageVisible {
            get { return (bool) GetValue(CodePageVisibleProperty); }
            set { SetValue(CodePageVisibleProperty, value); }
        }

        public bool TaxationSystemVisible {
            get { return (bool) GetValue(TaxationSystemVisibleProperty); }
            set { SetValue(TaxationSystemVisibleProperty, value); }
        }

        public bool CashDrawerOptionsVisible {
            get { return (bool) GetValue(CashDrawerOptionsVisibleProperty); }
            set { SetValue(CashDrawerOptionsVisibleProperty, value); }
        }

        public bool UploadSchemeVisible {
            get { return (bool) GetValue(UploadSchemeVisibleProperty); }
            set { SetValue(UploadSchemeVisibleProperty, value); }
        }

        /// <summary>
        /// Getter only. The value comes from Tracker through IsValidNamePropertyKey.
        /// </summary>
        public bool IsValidName {
            get { return (bool) GetValue(IsValidNameProperty); }
        }

        public bool IsValidHostAddress {
            get { return (bool) GetValue(IsValidHostAddressProperty); }
        }

        public bool IsValidCashNumber {
            get { return (bool) GetValue(IsValidCashNumberProperty); }
        }

        public bool IsValidInput {
            get { return (bool) GetValue(IsValidInputProperty); }
        }
        
        #endregion

        /// <summary>
        /// Creates a new DeviceItem on every read, pairing the current Device with the current
        /// Settings.
        /// </summary>
        public DeviceItem DeviceItem => new DeviceItem(Device, Settings);

        /// <summary>
        /// Built in the constructor from the device's fiscal register payment info, with
        /// PaymentTypeRegister.Default appended last.
        /// </summary>
        public IList<PaymentTypeRegister> PaymentTypeRegisters { get; }

        /// <summary>
        /// Reads Device.TaxItems directly. After CashRegisterQueryInfo has filled it, the first
        /// entry is the default item with an empty TaxId.
        /// </summary>
        public IList<FiscalRegisterTaxItem> TaxCategoryRegisters => Device.TaxItems;

        public CashRegister Device { get; }

        /// <summary>
        /// Filled only for external devices, by ReadCustomSettingsIfRequired. SaveCustomSettings
        /// hands it back to the helper.
        /// </summary>
        public List<CustomSetting> CustomSettings { get; set; }

        /// <summary>
        /// One row per eligible payment type, built by LoadPaymentTypeDataSource. SavePaymentTypes
        /// writes the rows back as mappings.
        /// </summary>
        public IList<PaymentTypeWithRegister> PaymentTypeDataSourceItems { get; set; }

        /// <summary>
        /// One row per tax category plus a final row whose category is null, built by
        /// LoadTaxDataSource.
        /// </summary>
        public IList<TaxWithRegister> TaxCategoryDataSourceItems { get; set; }

        /// <summary>
        /// The OFD versions the form offers. Branches without OFD never set it, so it stays null
        /// for them.
        /// </summary>
        public IReadOnlyList<OfdVersion> OfdAvailableVersions { get; set; }

        /// <summary>
        /// The model list for settings types that have one. ModelInfo is always picked from it.
        /// </summary>
        public IReadOnlyList<CashRegisterModelInfo> Models { get; set; }

        /// <summary>
        /// The drawer option list for the two settings types that use it. CashDrawerOptions is
        /// always an element of it.
        /// </summary>
        public IReadOnlyList<CashDrawerOptions> CashDrawerOptionsMap { get; set; }

        /// <summary>
        /// Set, together with ChequeTextCharsMaxValue, only when an external Font0Width has a
        /// value, a minimum and a maximum. Otherwise both stay 0.
        /// </summary>
        public int ChequeTextCharsMinValue { get; set; }

        public int ChequeTextCharsMaxValue { get; set; }

        /// <summary>
        /// Loads in a fixed order: settings, then external overrides, then the used numbers, then
        /// the device query, then the data sources, and tracking last. Later steps read what
        /// earlier steps wrote.
        /// </summary>
        public CashRegisterEditModel(CashRegister device, DeviceSettings settings) {
            // Only device is checked here. Settings is dereferenced right away in ReadSettings.
            if (device == null) throw new ArgumentNullException("device");

            Device = device;
            Settings = settings;

            // ReadSettings assigns Name again from Device.Name.Local.
            Name = device.NameLocal;

            // Runs before the custom settings so that, for external devices, ChequeTextChars and
            // the OFD fields read from the external settings win.
            ReadSettings();
            ReadCustomSettingsIfRequired();

            // Runs after ReadSettings, because some settings types load CashNumber there and the
            // value is passed to the service.
            this.usedCashRegisterNumbersMap = Services.Hardware.GetUsedCashRegisterNumbers(CashNumber);

            // Must precede both data-source loads, which read Device.FiscalRegisterPaymentTypeInfo
            // and Device.TaxItems as refreshed here.
            CashRegisterQueryInfo();

            // Copying into lists enumerates the sources once, now. LoadTaxDataSource returns a
            // lazy query that would otherwise re-run on each enumeration.
            PaymentTypeDataSourceItems = new List<PaymentTypeWithRegister>(LoadPaymentTypeDataSource());
            TaxCategoryDataSourceItems = new List<TaxWithRegister>(LoadTaxDataSource());

            // Each fiscal register entry becomes a selectable register, identified by its
            // RegisterId and RegisterName.
            PaymentTypeRegisters = Device.FiscalRegisterPaymentTypeInfo
                                         .Select(pti => new PaymentTypeRegister(pti.RegisterId, pti.RegisterName))
                                         .ToList();

            // The default register is appended after the device's registers, so it is always the
            // last choice.
            PaymentTypeRegisters.Add(PaymentTypeRegister.Default);

            // Pickup address and place stay at their property defaults when the device has no
            // common settlement place.
            if (Device.CommonSettlementPlace != null) {
                PickupDeliveryAddress = Device.CommonSettlementPlace.Address;
                PickupDeliveryPlace = Device.CommonSettlementPlace.Place;
            }

            // An empty or null stored address maps to FromCashRegister, and any other text maps to
            // ActualAddress. The place is mapped the same way. When the courier place itself is
            // null, both keep their default enum value.
            if (Device.DeliveryByCourierSettlementPlace != null) {
                CourierSettlementAddress = Device.DeliveryByCourierSettlementPlace.Address.IsNullOrEmpty()
                                               ? CourierSettlementType.FromCashRegister
                                               : CourierSettlementType.ActualAddress;

                CourierSettlementPlace = Device.DeliveryByCourierSettlementPlace.Place.IsNullOrEmpty()
                                             ? CourierSettlementType.FromCashRegister
                                             : CourierSettlementType.ActualAddress;
            }

            // Started last so the validation flags are computed from fully loaded values.
            StartTracking(Tracker);
        }

        /// <summary>
        /// Copies the fields shared by all devices, sets the default flags, then runs one branch
        /// chosen by the settings runtime type. Settings of a type not listed keep only the common
        /// fields.
        /// </summary>
        private void ReadSettings() {
			Name = Device.Name.Local;

			Autorun = Settings.Autorun;

			PrintFullCheque = Device.FullCheque;
			PrintVat = Device.PrintNds;
			CashDrawers = new ObservableCollection<CashDrawerHolder>(Device.CashDrawers);
			CashDrawerDenyIfOpen = Device.CheckCashDrawer;
			CashNumber = Device.Number;
			PrintOrderNumber = Device.PrintOrderNumber;
			// A non-external device with CharCount -1 takes the count from its driver, which must
			// implement ICharCount. For example, CharCount 48 stays 48. An external device with -1
			// keeps -1 here until ReadCustomSettingsIfRequired replaces it.
			ChequeTextChars = Device.CharCount == UndefinedValue && !Device.External
				? ((ICharCount)Device.Driver).CharCount
				: Device.CharCount;
            // Converts the device's encashment setup into the form's type. SaveSettings converts
            // it back with the matching ConvertTo.
            CloseEncashmentSetup = Device.CloseEncashmentSetup.ConvertTo();

            // Defaults for every type: OFD hidden, full cheque and order number shown. The
            // branches below adjust these.
            OfdVersionVisible = false;
			PrintFullChequeVisible = true;
			PrintOrderNumberVisible = true;
		    // The driver must be a ChequePrinterDriver here, or the cast throws
		    // InvalidCastException.
		    ChequeTextCharsVisible = ((ChequePrinterDriver)Device.Driver).CanPrint;

            // C# type patterns match the runtime type or a derived type, and the first matching
            // case wins.
            switch (Settings) {
				// Branches like this one fix the port to COM and call PortTypePropertyChanged
				// directly, so the port and baud rate fields are shown and the host fields hidden
				// even if the assignment raised no change.
				case PrimFRDriverSettings prim: {
					PortType = CashRegisterPortType.COM;
					// The call comes before the port values are assigned. A branch that hides a
					// field does so after this call, because the call would otherwise show it
					// again.
					PortTypePropertyChanged();
					PortNumber = prim.PortNumber;
					BaudRate = prim.BaudRate;
					PortTypeTcpipEnabled = false;
					PortTypeVisible = true;
					PrintVatVisible = true;
					break;
				}
				// Same COM-only layout as the branch above, with port and baud rate read from
				// these settings.
				case AzimuthPrimDriverSettings azimuthPrim: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					PortNumber = azimuthPrim.PortNumber;
					BaudRate = azimuthPrim.BaudRate;
					PortTypeTcpipEnabled = false;
					PortTypeVisible = true;
					PrintVatVisible = true;
					break;
				}
				// A COM device with OFD support. It replaces the character count with Font0Width
				// and converts the stored taxation system into the form's type.
				case AzimuthFnPrimDriverSettings azimuthFnPrim: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					PortNumber = azimuthFnPrim.PortNumber;
					BaudRate = azimuthFnPrim.BaudRate;
					// Offers only the versions in Version105OrLessOfd.
					OfdAvailableVersions = OfdVersion.Version105OrLessOfd.ToList();
					// Looks up the stored protocol version, with OfdVersionInfo105 as the fallback
					// argument. The assignment runs OfdVersionPropertyChanged, which does nothing
					// here because ModelInfo is null for this type.
					OfdVersion = OfdVersion.Version105OrLessOfd.GetOrDefault(azimuthFnPrim.OfdProtocolVersion,
					                                                         OfdVersion.OfdVersionInfo105);
					ChequeTextChars = azimuthFnPrim.Font0Width;
					TaxationSystem = azimuthFnPrim.TaxationSystem.ConvertToFront();
					// Disabled unconditionally for this type, after the OFD version has been set.
					PrintFullChequeEnabled = false;
					OfdVersionVisible = true;
					PrintVatVisible = true;
					break;
				}
				// BaudRate is stored as -1 and hidden. Its visibility flag is cleared after
				// PortTypePropertyChanged has set it to true.
				case PilotFP410KDriverSettings pilotFp410K: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					PortNumber = pilotFp410K.PortNumber;
					// Not written back by SaveSettings for this type, so the -1 stays in the form
					// only.
					BaudRate = UndefinedValue;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					// Must follow PortTypePropertyChanged, which sets BaudRateVisible to true for
					// COM.
					BaudRateVisible = false;
					PrintVatVisible = true;
					break;
				}
				// TCP/IP stays enabled in this branch. The access key is shown and edited as
				// Password.
				case Maria301DriverSettings maria: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					PortNumber = maria.PortNumber;
					BaudRate = maria.BaudRate;
					Password = maria.AccessKey;
					PortTypeVisible = true;
					PasswordVisible = true;
					PrintVatVisible = true;
					break;
				}
				// The port type comes from the stored connection interface, so either the COM
				// fields or the host fields become visible.
				case ArtSoftFiscalRegisterDriverSettings artSoft: {
					PortType = artSoft.ConnectionInterface.ToPortType();
					PortTypePropertyChanged();
					PortNumber = artSoft.PortNumber;
					BaudRate = artSoft.BaudRate;
					HostAddress = artSoft.HostAddress;
					HostPort = artSoft.HostPort;
					// Each name becomes a model whose Index is its position in the name list.
					// SaveSettings stores that index back as ProtocolType.
					Models = artSoft.ArtSoftModelNames
						.Select((name, index) => new CashRegisterModelInfo(name, index, false))
						.ToList();
					// ProtocolType must be a valid position in Models, or the indexer throws
					// ArgumentOutOfRangeException. The assignment also runs ModelPropertyChanged.
					ModelInfo = Models[artSoft.ProtocolType];
					LoadCustomerDisplaySettings(artSoft.CustomerDisplaySettings);
					PortTypeVisible = true;
					PrintVatVisible = true;
					CustomerDisplayVisible = true;
					ModelNameVisible = true;
					break;
				}
				// The widest branch. It loads both connection kinds, password, slip document, OFD
				// version, drawer options and character count, and shows most optional fields.
				case ShtrihDriverSettings shtrik: {
					PortType = shtrik.ConnectionInterface.ToPortType();
					PortTypePropertyChanged();
					PortNumber = shtrik.PortNumber;
					BaudRate = shtrik.BaudRate;
					HostAddress = shtrik.HostAddress;
					HostPort = shtrik.HostPort;
					// The numeric password is shown as invariant text. SaveSettings parses it
					// back.
					Password = shtrik.Password.ToString(CultureInfo.InvariantCulture);
					ChequeTextPrintChange = Device.PrintChange;
					PrintOrderNumber = Device.PrintOrderNumber;
					SlipDocument = shtrik.UseSlipDoc != 0;
					// The offered list is Version120OrLess, while the lookup below searches
					// Version105OrLess, with OfdVersionInfoNone as the fallback argument.
					OfdAvailableVersions = OfdVersion.Version120OrLess.ToList();
					OfdVersion = OfdVersion.Version105OrLess.GetOrDefault(shtrik.OfdProtocolVersion,
																		  OfdVersion.OfdVersionInfoNone);
					ChequeTextChars = shtrik.Font0Width;
					// Two drawer options with indices 0 and 1. The selected option's Index is what
					// SaveSettings stores.
					CashDrawerOptionsMap = new List<CashDrawerOptions>
					{
						new CashDrawerOptions(HardwareSetupLocalResources.CashDrawerOptionsShtrih,  0),
						new CashDrawerOptions(HardwareSetupLocalResources.CashDrawerOptionsIBM,     1)
					};
					// Picks the option whose Index equals the stored DrawerOptions and falls back
					// to the first option. For example, stored 1 selects the second entry, and
					// stored 5 selects the first.
					CashDrawerOptions = CashDrawerOptionsMap.Any(o => o.Index == shtrik.DrawerOptions)
					                        ? CashDrawerOptionsMap.Single(o => o.Index == shtrik.DrawerOptions)
					                        : CashDrawerOptionsMap[0];
					PortTypeVisible = true;
					PasswordVisible = true;
					PrintVatVisible = true;
					// Overrides the value loaded from Device.PrintChange above, so this checkbox
					// starts checked.
					ChequeTextPrintChange = true;
					CashDrawerOptionsVisible = true;
					SlipDocumentVisible = true;
					OfdVersionVisible = true;
					ChequeTextPrintChangeVisible = true;
					ChequeTextCharsVisible = true;
					break;
				}
				// A COM-only device that loads cash number, character count, access key,
				// restaurant print option and prepay register id.
				case SparkDriverSettings spark: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					CashNumber = spark.CashNumber;
					ChequeTextChars = spark.Font0Width;
					PortNumber = spark.PortNumber;
					BaudRate = spark.BaudRate;
					Password = spark.AccessKey;
					RestaurantPrintOption = spark.RestaurantPrintOption.ConvertTo();
					// Only an exact empty string is replaced by "3". A null PrepayRegisterId is
					// kept as null.
					PrepayRegisterId = spark.PrepayRegisterId == String.Empty ? "3" : spark.PrepayRegisterId;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					PasswordVisible = true;
					RestaurantPrintOptionVisible = true;
					PrintVatVisible = true;
					PrepayRegisterIdVisible = true;
					break;
				}
				// Sets no port type and hides the port selector. Cash number, character count,
				// access key and OFD version are loaded.
				case SparkFnDriverSettings sparkFn: {
					CashNumber = sparkFn.CashNumber;
					ChequeTextChars = sparkFn.Font0Width;
					Password = sparkFn.AccessKey;
					OfdAvailableVersions = OfdVersion.Version105OrLessOfd.ToList();
					OfdVersion = OfdVersion.Version105OrLessOfd.GetOrDefault(sparkFn.OfdProtocolVersion,
					                                                         OfdVersion.OfdVersionInfo105);
					// Hidden without calling PortTypePropertyChanged, so the port and host field
					// flags are left as they were.
					PortTypeVisible = false;
					PasswordVisible = true;
					PrintVatVisible = true;
					ChequeTextCharsVisible = true;
					OfdVersionVisible = true;
					break;
				}
				// A COM device with cash number, access key and a choice between two drawer option
				// codes.
				case MercuryDriverSettings mercury: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					PortNumber = mercury.PortNumber;
					BaudRate = mercury.BaudRate;
					CashNumber = mercury.CashNumber;
					Password = mercury.AccessKey;
					// The two numbers are the stored DrawerOptions codes that these entries stand
					// for. They are written back unchanged through CashDrawerOptions.Index.
					CashDrawerOptionsMap = new List<CashDrawerOptions>
					{
						new CashDrawerOptions(HardwareSetupLocalResources.CashDrawerOptionsMercury,     20066818),
						new CashDrawerOptions(HardwareSetupLocalResources.CashDrawerOptionsShtrih,      16843009)
					};
					// Same lookup as in the earlier drawer-option branch. A stored code matching
					// neither entry selects the first entry.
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
				// PortType is set to COM here without calling PortTypePropertyChanged. The branch
				// sets PortNumberVisible and BaudRateVisible itself.
				case Mercury130DriverSettings mercury130: {
					PortType = CashRegisterPortType.COM;
					PortNumber = mercury130.PortNumber;
					BaudRate = mercury130.BaudRate;
					// Writes to the device while loading: FullCheque becomes true whenever LocalId
					// is not -1. PrintFullCheque was copied from the device earlier.
					Device.FullCheque = Device.LocalId != UndefinedValue;
					// Stored 0 maps to LPT1 and any other value to LPT2. SaveSettings maps LPT1 to
					// 0 and anything else to 1, so a stored 3 comes back as 1.
					CashDrawerCrPort = mercury130.CashDrawerCRPort == 0 ? CashDrawerCrPort.LPT1 : CashDrawerCrPort.LPT2;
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
				// A COM-only device whose character count is recomputed from the device or the
				// driver.
				case DatecsDriverSettings datecs: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					PortNumber = datecs.PortNumber;
					BaudRate = datecs.BaudRate;
					// Unlike the shared rule above, this check ignores Device.External. CharCount
					// -1 always asks the driver, which must implement ICharCount.
					ChequeTextChars = Device.CharCount == UndefinedValue
							? ((ICharCount) Device.Driver).CharCount
							: Device.CharCount;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					BaudRateVisible = true;
					PrintVatVisible = true;
					break;
				}
				// Loads both connection kinds, the access key and a model list. It then sets the
				// OFD fields from the stored model's OFD support.
				case AtolDriverSettings atol: {
					PortType = atol.ConnectionInterface.ToPortType();
					PortTypePropertyChanged();
					PortNumber = atol.PortNumber;
					BaudRate = atol.BaudRate;
					HostAddress = atol.HostAddress;
					HostPort = atol.HostPort;
					Password = atol.AccessKey;
					// Each model's Index is its ModelId, not its list position. The lambda's index
					// argument is not used.
					Models = atol.AtolModels.Select((atolModel, index) => new CashRegisterModelInfo(atolModel.Name,
						atolModel.ModelId, atolModel.SupportsOfd)).ToList();
					// Single throws unless exactly one model has the stored UModel id. The
					// assignment runs ModelPropertyChanged, which sets OfdVersion and
					// OfdVersionEnabled first.
					ModelInfo = Models.Single(m => m.Index == atol.UModel);
					var isOfdSupported = atol.GetModelOrDefault().SupportsOfd;
					// OFD support is taken from atol.GetModelOrDefault() rather than from the
					// ModelInfo chosen above.
					OfdAvailableVersions = isOfdSupported
					                           ? OfdVersion.Version105OrLessOfd
					                           : OfdVersion.Version105OrLess;
					// Replaces the version set by ModelPropertyChanged. Because ModelInfo is set
					// by now, OfdVersionPropertyChanged runs its model branch, which may force a
					// full cheque.
					OfdVersion = OfdVersion.Version105OrLessOfd.GetOrDefault(atol.OfdProtocolVersion,
					                                                         OfdVersion.OfdVersionInfoNone);
					PrintVatVisible = true;
					ModelNameVisible = true;
					PasswordVisible = true;
					OfdVersionVisible = true;
					// Set last, so it overrides the value written by both change callbacks above.
					OfdVersionEnabled = isOfdSupported;
					PortTypeVisible = true;
					break;
				}
				// COM-only layout with port and baud rate.
				case IcsDriverSettings ics: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					PortNumber = ics.PortNumber;
					BaudRate = ics.BaudRate;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					PrintVatVisible = true;
					break;
				}
				// Shows the cashier PIN as the password. PrintVat is forced on, and customer
				// display settings are loaded.
				case IksSpsDriverSettings iksSps: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					// The numeric PIN is shown as invariant text. SaveSettings parses it back with
					// 0 as the fallback.
					Password = iksSps.CashierPin.ToString(CultureInfo.InvariantCulture);
					// Forced to true and then locked by PrintVatEnabled = false below.
					PrintVat = true;
					LoadCustomerDisplaySettings(iksSps.CustomerDisplaySettings);
					PortTypeVisible = true;
					PasswordVisible = true;
					PrintVatVisible = true;
					PrintVatEnabled = false;
					CustomerDisplayVisible = true;
					break;
				}
				// Loads both connection kinds, a code page and customer display settings. PrintVat
				// is forced on.
				case PosnetDriverSettings posnet: {
					PortType = posnet.ConnectionInterface.ToPortType();
					PortTypePropertyChanged();
					PortNumber = posnet.PortNumber;
					BaudRate = posnet.BaudRate;
					HostAddress = posnet.HostAddress;
					HostPort = posnet.HostPort;
					// A null or empty stored code page is replaced by Encoding.Default.CodePage as
					// invariant text.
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
				// COM only with PrintVat forced on and locked. TCP/IP is not disabled in this
				// branch.
				case PosnetThermalDriverSettings posnetThermal: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					PrintVat = true;
					PortNumber = posnetThermal.PortNumber;
					BaudRate = posnetThermal.BaudRate;
					PortTypeVisible = true;
					PrintVatVisible = true;
					PrintVatEnabled = false;
					break;
				}
				// COM-only layout with port and baud rate.
				case PiritDriverSettings pirity: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					PortNumber = pirity.PortNumber;
					BaudRate = pirity.BaudRate;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					PrintVatVisible = true;
					break;
				}
				// Loads both connection kinds, font width and attribute, OFD version, code page
				// and taxation system.
				case PiritFnDriverSettings piritFn: {
					PortType = piritFn.ConnectionInterface.ToPortType();
					PortTypePropertyChanged();
					PortNumber = piritFn.PortNumber;
					BaudRate = piritFn.BaudRate;
					HostAddress = piritFn.HostAddress;
					HostPort = piritFn.HostPort;
					PrintVat = true;
					ChequeTextChars = piritFn.Font0Width;
					ChequeTextAttributes = piritFn.Font0Attribute;
					OfdAvailableVersions = OfdVersion.Version105OrLessOfd.ToList();
					// Offers Version105OrLessOfd, with OfdVersionInfo100 as the fallback argument
					// when the stored version is not found.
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
				// Sets no port type. Only the font attribute and customer display settings are
				// loaded, and the port selector is hidden.
				case BrioFisFm32DriverSettings brioFisFm32: {
				    ChequeTextAttributes = brioFisFm32.Font0Attribute;
					LoadCustomerDisplaySettings(brioFisFm32.CustomerDisplaySettings);
					PortTypeVisible = false;
					PrintVatVisible = true;
					ChequeTextAttributesVisible = true;
					CustomerDisplayVisible = true;
					break;
				}
				// Reads the upload choice from the driver object itself rather than from the
				// settings.
				case AlposAf01DriverSettings alposAf01: {
					PrintVat = true;
					ChequeTextChars = alposAf01.Font0Width;
					LoadCustomerDisplaySettings(alposAf01.CustomerDisplaySettings);
					// UploadExternalDataInMainCash true selects Main, and false selects Auxiliary.
					// SaveSettings writes the flag back to the driver.
					UploadScheme = Device.Driver.As<AlposAf01Driver>().UploadExternalDataInMainCash
						               ? UploadScheme.Main
						               : UploadScheme.Auxiliary;
					PrintVatEnabled = false;
					PrintVatVisible = true;
					PasswordVisible = false;
					ChequeTextCharsVisible = true;
					PortTypeVisible = false;
					CustomerDisplayVisible = true;
					UploadSchemeVisible = true;
					break;
				}
				// Uses a register name instead of a port, and forces PrintVat on and locks it.
				case OPOSRegisterDriverSettings opos: {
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
				// COM-only layout with port and baud rate.
				case EmpirijaDriverSettings empiria: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					PortNumber = empiria.PortNumber;
					BaudRate = empiria.BaudRate;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					PrintVatVisible = true;
					break;
				}
				// COM-only layout with port and access key. The baud rate is neither loaded nor
				// saved.
				case UnisystemDriverSettings unisystem: {
					PortType = CashRegisterPortType.COM;
					PortTypePropertyChanged();
					PortNumber = unisystem.PortNumber;
					Password = unisystem.AccessKey;
					PortTypeVisible = true;
					PortTypeTcpipEnabled = false;
					// Must follow PortTypePropertyChanged, which shows the baud rate field for
					// COM.
					BaudRateVisible = false;
					PrintVatVisible = true;
					break;
				}
			}
		}

		/// <summary>
		/// For external devices, overrides the character count, OFD choices and customer display
		/// settings with values from the external settings, and collects the custom settings.
		/// </summary>
		private void ReadCustomSettingsIfRequired() {
			// Returns immediately for internal devices, leaving the values read by ReadSettings.
			if (!Device.External)
				return;

			// External devices must carry ExternalCashRegisterSettings, or this cast throws
			// InvalidCastException.
			var externalDeviceSettings = (ExternalCashRegisterSettings) Settings;

			// Uses Font0Width's value when both the setting and its value exist, otherwise 42. For
			// example, a missing Font0Width gives 42.
			ChequeTextChars = externalDeviceSettings.Font0Width?.Value != null
				? (int) externalDeviceSettings.Font0Width.Value.Value
				: CashRegisterDefaultCharCount;

			// The range is copied only when value, minimum and maximum are all present. Otherwise
			// both bounds stay at 0.
			if (externalDeviceSettings.Font0Width?.Value.HasValue == true &&
			    externalDeviceSettings.Font0Width.MinValue.HasValue &&
			    externalDeviceSettings.Font0Width.MaxValue.HasValue) {
				ChequeTextCharsMinValue = (int) externalDeviceSettings.Font0Width.MinValue.Value;
				ChequeTextCharsMaxValue = (int) externalDeviceSettings.Font0Width.MaxValue.Value;
			}

			// SingleOrDefault returns null when no entry is marked default and throws when more
			// than one is.
			var defaultOfdSetting = externalDeviceSettings.OfdProtocolVersion?.Values?
			                                              .SingleOrDefault(s => s.IsDefault);

			// Keeps the versions from OfdVersion.AllVersions whose protocol name appears among the
			// external values. With no values the list is empty.
			OfdAvailableVersions = OfdVersion.AllVersions
			                                 .Where(item => externalDeviceSettings.OfdProtocolVersion?.Values != null &&
			                                                externalDeviceSettings.OfdProtocolVersion.Values.Any(
			                                                	externalItem => externalItem.Name == item.OfdProtocolVersion))
			                                 .ToList();
			// Looks up the default entry's name, with OfdVersionInfoNone as the fallback argument.
			// The assignment runs the external branch of OfdVersionPropertyChanged.
			OfdVersion = OfdAvailableVersions.GetOrDefault(defaultOfdSetting?.Name, OfdVersion.OfdVersionInfoNone);
			LoadCustomerDisplaySettings(Device.CustomerDisplaySettings);

			OfdVersionVisible = true;
			CustomerDisplayVisible = true;

			// Copied into a list so the form can edit the entries. SaveCustomSettings hands the
			// same list back.
			CustomSettings = HardwareCustomSettingsHelper.ReadCustomSettings(externalDeviceSettings).ToList();
		}

        /// <summary>
        /// Copies the four display fields. A null argument is replaced by the settings from
        /// CreateDefaultSettings and loaded through a second call.
        /// </summary>
        private void LoadCustomerDisplaySettings(InternalCustomerDisplaySettings customerDisplaySettings) {
            if (customerDisplaySettings != null) {
                CustomerDisplay = customerDisplaySettings.IsEnabled;
                CustomerDisplayIdleText = customerDisplaySettings.IdleText;
                CustomerDisplayChars = customerDisplaySettings.Chars;
                CustomerDisplayRows = customerDisplaySettings.Rows;
            } else {
                // Recurses once with a freshly created default settings object.
                LoadCustomerDisplaySettings(InternalCustomerDisplaySettings.CreateDefaultSettings());
            }
        }

        /// <summary>
        /// Returns a new object built from the four display properties on every call.
        /// </summary>
        private InternalCustomerDisplaySettings SaveCustomerDisplaySettings() {
            return new InternalCustomerDisplaySettings {
                IsEnabled = CustomerDisplay,
                IdleText = CustomerDisplayIdleText,
                Chars = CustomerDisplayChars,
                Rows = CustomerDisplayRows
            };
        }

        /// <summary>
        /// Writes the common fields to the device, then the settlement places and mappings, then
        /// the fields of the settings type. The switch mirrors ReadSettings.
        /// </summary>
        private void SaveSettings() {
			// The edited name is saved as a new LocalizableValue.
			Device.Name = new LocalizableValue(Name);

			Settings.Autorun = Autorun;

			// Device is typed CashRegister and never null after construction, so this block runs
			// on every save.
			if (Device is CashRegister device) {
				device.FullCheque = PrintFullCheque;
				device.PrintNds = PrintVat;
				device.Number = CashNumber;
				// The device list is cleared and refilled from the edited collection, so removed
				// drawers disappear from it.
				device.CashDrawers.Clear();
				device.CashDrawers.AddRange(CashDrawers);
				device.CheckCashDrawer = CashDrawerDenyIfOpen;
				device.CharCount = ChequeTextChars;
				device.PrintOrderNumber = PrintOrderNumber;
                device.CloseEncashmentSetup = CloseEncashmentSetup.ConvertTo();

                // Settlement places, payment mappings and tax mappings are written before the
                // per-type fields below.
                SaveSettlementPlaces();
				SavePaymentTypes();
				SaveTaxCategories();
			}

			// Each case writes back only the fields its ReadSettings branch loaded, plus a few
			// device values.
			switch (Settings) {
				case PrimFRDriverSettings prim:
					prim.PortNumber = PortNumber;
					prim.BaudRate = BaudRate;
					break;
				case AzimuthPrimDriverSettings azimuthPrim:
					azimuthPrim.PortNumber = PortNumber;
					azimuthPrim.BaudRate = BaudRate;
					break;
				// Writes the character count into both the settings and Device.CharCount, and
				// converts the taxation system back.
				case AzimuthFnPrimDriverSettings azimuthFnPrim:
					azimuthFnPrim.PortNumber = PortNumber;
					azimuthFnPrim.BaudRate = BaudRate;
					azimuthFnPrim.OfdProtocolVersion = OfdVersion.OfdProtocolVersion;
					azimuthFnPrim.Font0Width = ChequeTextChars;
					Device.CharCount = ChequeTextChars;
					azimuthFnPrim.TaxationSystem = TaxationSystem.ConvertToBrarovo();
					break;
				case PilotFP410KDriverSettings pilotFp410K:
					pilotFp410K.PortNumber = PortNumber;
					break;
				case Maria301DriverSettings maria:
					maria.PortNumber = PortNumber;
					maria.BaudRate = BaudRate;
					maria.AccessKey = Password;
					break;
				// Stores the connection kind and the model index, and mirrors the display switch
				// into Device.UseCustomerDisplay.
				case ArtSoftFiscalRegisterDriverSettings artSoft:
					artSoft.ConnectionInterface = PortType.ToConnectionInterface();
					artSoft.PortNumber = PortNumber;
					artSoft.BaudRate = BaudRate;
					artSoft.HostAddress = HostAddress;
					artSoft.HostPort = HostPort;
					artSoft.ProtocolType = ModelInfo.Index;
					artSoft.CustomerDisplaySettings = SaveCustomerDisplaySettings();
					Device.UseCustomerDisplay = CustomerDisplay;
					break;
				// Writes the connection, password, drawer option and slip flag. The OFD version
				// goes to both the device and the settings.
				case ShtrihDriverSettings shtrik:
					shtrik.ConnectionInterface = PortType.ToConnectionInterface();
					shtrik.PortNumber = PortNumber;
					shtrik.BaudRate = BaudRate;
					shtrik.HostAddress = HostAddress;
					shtrik.HostPort = HostPort;
					// A password that does not parse as an integer is stored as 30. For example,
					// "12" gives 12 and "abc" gives 30.
					shtrik.Password = Int32.TryParse(Password, out var shtrikPassword) ? shtrikPassword : 30;
					shtrik.DrawerOptions = CashDrawerOptions.Index;
					Device.PrintChange = ChequeTextPrintChange;
					Device.PrintOrderNumber = PrintOrderNumber;
					shtrik.UseSlipDoc = SlipDocument ? (byte) 1 : (byte) 0;

					// The same protocol version is kept on the device and in the driver settings.
					Device.OfdProtocolVersion = OfdVersion.OfdProtocolVersion;
					shtrik.OfdProtocolVersion = OfdVersion.OfdProtocolVersion;

					shtrik.Font0Width = ChequeTextChars;
					break;
				case SparkDriverSettings spark:
					spark.PortNumber = PortNumber;
					spark.BaudRate = BaudRate;
					spark.CashNumber = CashNumber;
					spark.Font0Width = ChequeTextChars;
					spark.AccessKey = Password;
					spark.RestaurantPrintOption = RestaurantPrintOption.ConvertToBrarovo();
					spark.PrepayRegisterId = PrepayRegisterId;
					break;
				case SparkFnDriverSettings sparkFn:
					sparkFn.Font0Width = ChequeTextChars;
					sparkFn.AccessKey = Password;
					sparkFn.OfdProtocolVersion = OfdVersion.OfdProtocolVersion;
					break;
				// Stores the selected option's code through CashDrawerOptions.Index.
				case MercuryDriverSettings mercury:
					mercury.PortNumber = PortNumber;
					mercury.BaudRate = BaudRate;
					mercury.CashNumber = CashNumber;
					mercury.AccessKey = Password;
					mercury.DrawerOptions = CashDrawerOptions.Index;
					break;
				// Writes the COM port, cash number and drawer ports.
				case Mercury130DriverSettings mercury130:
					mercury130.PortNumber = PortNumber;
					mercury130.BaudRate = BaudRate;
					mercury130.CashNumber = CashNumber;
					// Reverses the load mapping: LPT1 becomes 0 and LPT2 becomes 1.
					mercury130.CashDrawerCRPort = CashDrawerCrPort == CashDrawerCrPort.LPT1 ? 0 : 1;
					mercury130.CashDrawerCOMPort = CashDrawerComPort;
					break;
				case DatecsDriverSettings datecs:
					datecs.PortNumber = PortNumber;
					datecs.BaudRate = BaudRate;
					Device.CharCount = ChequeTextChars;
					break;
				// Stores the model id through ModelInfo.Index and derives the access key flag from
				// the password.
				case AtolDriverSettings atol:
					atol.ConnectionInterface = PortType.ToConnectionInterface();
					atol.PortNumber = PortNumber;
					atol.BaudRate = BaudRate;
					atol.HostAddress = HostAddress;
					atol.HostPort = HostPort;
					atol.OfdProtocolVersion = OfdVersion.OfdProtocolVersion;
					// A null, empty or all-space password turns the access key off and stores an
					// empty key. For example, "  " gives UseAccessKey false.
					atol.UseAccessKey = !string.IsNullOrWhiteSpace(Password);
					atol.AccessKey = atol.UseAccessKey ? Password : string.Empty;
					atol.UModel = ModelInfo.Index;
					break;
				case IcsDriverSettings ics:
					ics.PortNumber = PortNumber;
					ics.BaudRate = BaudRate;
					break;
				// Also writes port and baud rate, which the load branch for this type never set
				// from these settings.
				case IksSpsDriverSettings iksSps:
					iksSps.PortNumber = PortNumber;
					iksSps.BaudRate = BaudRate;
					// A PIN that does not parse is stored as 0.
					iksSps.CashierPin = Int32.TryParse(Password, out var cashierPin) ? cashierPin : 0;
					iksSps.CustomerDisplaySettings = SaveCustomerDisplaySettings();
					Device.UseCustomerDisplay = iksSps.CustomerDisplaySettings.IsEnabled;
					break;
				// Writes CashNumber as well, from whatever the form holds for it.
				case PosnetDriverSettings posnet:
					posnet.ConnectionInterface = PortType.ToConnectionInterface();
					posnet.PortNumber = PortNumber;
					posnet.BaudRate = BaudRate;
					posnet.HostAddress = HostAddress;
					posnet.HostPort = HostPort;
					posnet.CodePage = CodePage;
					posnet.CashNumber = CashNumber;
					posnet.CustomerDisplaySettings = SaveCustomerDisplaySettings();
					Device.UseCustomerDisplay = posnet.CustomerDisplaySettings.IsEnabled;
					break;
				case PosnetThermalDriverSettings posnetThermal:
					posnetThermal.PortNumber = PortNumber;
					posnetThermal.BaudRate = BaudRate;
					break;
				case PiritDriverSettings pirity:
					pirity.PortNumber = PortNumber;
					pirity.BaudRate = BaudRate;
					break;
				case PiritFnDriverSettings piritFn:
					piritFn.ConnectionInterface = PortType.ToConnectionInterface();
					piritFn.PortNumber = PortNumber;
					piritFn.BaudRate = BaudRate;
					piritFn.HostAddress = HostAddress;
					piritFn.HostPort = HostPort;
					piritFn.Font0Width = ChequeTextChars;
					piritFn.Font0Attribute = ChequeTextAttributes;
					piritFn.OfdProtocolVersion = OfdVersion.OfdProtocolVersion;
					piritFn.CodePage = CodePage;
					piritFn.TaxationSystem = TaxationSystem.ConvertToBrarovo();
					break;
				case BrioFisFm32DriverSettings brioFisFm32:
					brioFisFm32.Font0Width = ChequeTextChars;
					brioFisFm32.Font0Attribute = ChequeTextAttributes;
					brioFisFm32.CustomerDisplaySettings = SaveCustomerDisplaySettings();
					Device.UseCustomerDisplay = CustomerDisplay;
					break;
				// Writes the upload choice straight into the driver object: Main becomes true and
				// Auxiliary false.
				case AlposAf01DriverSettings alposAf01:
					alposAf01.Font0Width = ChequeTextChars;
					alposAf01.CustomerDisplaySettings = SaveCustomerDisplaySettings();
					Device.UseCustomerDisplay = CustomerDisplay;
					Device.Driver.As<AlposAf01Driver>().UploadExternalDataInMainCash = UploadScheme == UploadScheme.Main;
					break;
				case OPOSRegisterDriverSettings opos:
					opos.RegisterName = OposName;
					break;
				case EmpirijaDriverSettings empiria:
					empiria.PortNumber = PortNumber;
					empiria.BaudRate = BaudRate;
					break;
				case UnisystemDriverSettings unisystem:
					unisystem.PortNumber = PortNumber;
					unisystem.AccessKey = Password;
					break;
			}
		}

		/// <summary>
		/// For external devices only: writes the character count, the OFD version choice and the
		/// customer display back into the external settings, then the custom settings.
		/// </summary>
		private void SaveCustomSettings() {
			if (!Device.External)
				return;

			var externalDeviceSettings = (ExternalCashRegisterSettings) Settings;
			// Device.CharCount already holds ChequeTextChars, because SaveSettings runs first in
			// Save.
			if (externalDeviceSettings.Font0Width != null)
				externalDeviceSettings.Font0Width.Value = Device.CharCount;
			else
				externalDeviceSettings.Font0Width = cashRegisterDefaultFont0Width;

			// When the selected protocol version is missing from the external values, it is added
			// as a new entry marked default.
			if (externalDeviceSettings.OfdProtocolVersion != null &&
				externalDeviceSettings.OfdProtocolVersion.Values.All(
					versionSetting => versionSetting.Name != OfdVersion.OfdProtocolVersion)) {

				externalDeviceSettings.OfdProtocolVersion.Values.Add(new ExternalDeviceCustomEnumSettingValue {
					IsDefault = true,
					Label = OfdVersion.Caption,
					Name = OfdVersion.OfdProtocolVersion,
				});

			}

			// Every entry's IsDefault is then reset to whether its Name equals the selected
			// version's Caption.
			externalDeviceSettings.OfdProtocolVersion?.Values.ForEach(versionSetting =>
				versionSetting.IsDefault = versionSetting.Name == OfdVersion.Caption);

			// The display settings go onto the device, not the external settings object.
			Device.CustomerDisplaySettings = SaveCustomerDisplaySettings();
			HardwareCustomSettingsHelper.SaveCustomSettings(CustomSettings, externalDeviceSettings);
		}

		/// <summary>
		/// Rebuilds the device's payment-type mappings from the form rows.
		/// </summary>
		private void SavePaymentTypes()
		{
			// With no rows, the existing mappings are left untouched instead of being cleared.
			if (PaymentTypeDataSourceItems.IsEmpty())
				return;

			Device.PaymentTypeToRegisterIdMappings.Clear();

			foreach (var paymentType in PaymentTypeDataSourceItems)
			{
				// A row whose register name equals the localized default text is saved as the
				// default non-cash mapping, with a null register id and name.
				bool isDefaultNonCash = (paymentType.PaymentTypeRegisterName == HardwareSetupLocalResources.DefaultValue);
				Device.PaymentTypeToRegisterIdMappings.Add(new PaymentTypeToRegisterIdMapping()
				{
					PaymentType = paymentType.PaymentType,
					RegisterId = !isDefaultNonCash ? paymentType.PaymentTypeRegister.RegisterId : null,
					IsDefaultNonCash = isDefaultNonCash,
					RegisterName = !isDefaultNonCash ? paymentType.PaymentTypeRegister.RegisterName : null
				});
			}
		}

		/// <summary>
		/// Rebuilds the device's tax mappings from the form rows. With no rows it leaves them
		/// untouched.
		/// </summary>
		private void SaveTaxCategories()
		{
			if (TaxCategoryDataSourceItems.IsEmpty())
				return;

			Device.TaxCategoryToTaxItemMapping.Clear();

			foreach (var taxCategory in TaxCategoryDataSourceItems)
			{
				// The row with a null category is saved with a null category id and 0 percent,
				// keeping the tax item chosen for it.
				var res = taxCategory.TaxCategory != null
					? new TaxCategoryToTaxItemMapping(taxCategory.TaxCategory.Id, taxCategory.TaxCategory.VatPercent, taxCategory.TaxItem)
					: new TaxCategoryToTaxItemMapping(null, 0, taxCategory.TaxItem);
				Device.TaxCategoryToTaxItemMapping.Add(res);
			}
		}

		/// <summary>
		/// Writes the pickup place and the courier place onto the device.
		/// </summary>
		private void SaveSettlementPlaces()
		{
			// Both parts empty clears the common place. Otherwise each empty part is stored as
			// null.
			if (PickupDeliveryAddress.IsNullOrEmpty() && PickupDeliveryPlace.IsNullOrEmpty()) {
				Device.CommonSettlementPlace = null;
			} else {
				Device.CommonSettlementPlace = new SettlementPlace() {
					Address = PickupDeliveryAddress.IsNullOrEmpty() ? null : PickupDeliveryAddress,
					Place = PickupDeliveryPlace.IsNullOrEmpty() ? null : PickupDeliveryPlace
				};
			}

			// The courier place is always recreated. FromCashRegister stores null, and any other
			// choice stores its ConvertToString text.
			Device.DeliveryByCourierSettlementPlace = new SettlementPlace {
				Address = CourierSettlementAddress == CourierSettlementType.FromCashRegister
					          ? null
					          : CourierSettlementAddress.ConvertToString(),
				Place = CourierSettlementPlace == CourierSettlementType.FromCashRegister
					        ? null
					        : CourierSettlementPlace.ConvertToString()
			};
		}

		/// <summary>
		/// SaveSettings must come first, because SaveCustomSettings reads Device.CharCount after
		/// SaveSettings has written it.
		/// </summary>
		public void Save() {
			SaveSettings();
			SaveCustomSettings();
		}

		/// <summary>
		/// COM shows the port number and baud rate and hides the host fields. Any other port type
		/// does the reverse, which also makes IsValidHostAddress start checking.
		/// </summary>
		private void PortTypePropertyChanged() {
			if (PortType == CashRegisterPortType.COM) {
				PortNumberVisible = true;
				BaudRateVisible = true;
				HostAddressVisible = false;
				HostPortVisible = false;
			} else {
				PortNumberVisible = false;
				BaudRateVisible = false;
				HostAddressVisible = true;
				HostPortVisible = true;
			}
		}

		/// <summary>
		/// ModelInfo must not be null here. A model with OFD support starts at version 1.00 and one
		/// without starts at none. Setting OfdVersion runs OfdVersionPropertyChanged.
		/// </summary>
		private void ModelPropertyChanged() {
			OfdVersion = ModelInfo.OfdSupported
							 ? OfdVersion.OfdVersionInfo100
							 : OfdVersion.OfdVersionInfoNone;

			// Applied after OfdVersion, so it overrides what the OFD callback set.
			OfdVersionEnabled = ModelInfo.OfdSupported;
		}

		/// <summary>
		/// Keeps the full-cheque option consistent with the OFD version. e.NewValue must not be
		/// null.
		/// </summary>
		private void OfdVersionPropertyChanged(DpChangedEventArgs<OfdVersion> e) {
			// External devices: version "1.0" unlocks the full-cheque checkbox, and any other
			// version locks it and sets it to true.
			if (Device.External) {
				if (e.NewValue.OfdProtocolVersion == "1.0") {
					PrintFullChequeEnabled = true;
				} else {
					PrintFullChequeEnabled = false;
					PrintFullCheque = true;
				}

				return;
			}

			// Internal devices are handled only when a model is selected.
			if (ModelInfo != null) {
				// Moving to "1.05" from a different or null version locks the full cheque and sets
				// it to true. Every other change unlocks it. For example, "1.00" to "1.05" locks
				// it, and "1.05" to none unlocks it.
				if (e.NewValue.OfdProtocolVersion == "1.05" &&
					(e.OldValue.OfdProtocolVersion == null || e.OldValue.OfdProtocolVersion != "1.05")) {

					PrintFullChequeEnabled = false;
					PrintFullCheque = true;
				} else {
					PrintFullChequeEnabled = true;
				}

				OfdVersionEnabled = ModelInfo.OfdSupported;
			}
		}

		/// <summary>
		/// Builds one row per payment type that prints a cheque and is not cash. Each row carries
		/// its mapped register when that register still exists.
		/// </summary>
		private IEnumerable<PaymentTypeWithRegister> LoadPaymentTypeDataSource()
		{
			var availablePaymentTypes =
				Services.Hardware.GetPaymentTypes();

			var paymentTypes = new List<PaymentTypeWithRegister>();

			foreach (var pt in availablePaymentTypes) {

                // Types that print no cheque, and cash types, are skipped.
                if (!pt.PrintCheque || pt.PaymentGroup.Equals(Brarovo.Data.PaymentGroup.CASH))
                    continue;

                // When Device.IsOfdVersionHigher10 is set, a type stays only if its group equals
                // CARD and does not equal NON_CASH.
                if (Device.IsOfdVersionHigher10 &&
                    !(pt.PaymentGroup.Equals(Brarovo.Data.PaymentGroup.CARD) && !pt.PaymentGroup.Equals(Brarovo.Data.PaymentGroup.NON_CASH)))
                    continue;

				// Takes the first mapping saved for this payment type, if any.
				var mapping = Device.PaymentTypeToRegisterIdMappings.FirstOrDefault(a => a.PaymentType.Equals(pt));

				PaymentTypeWithRegister ptr;
				// A mapping is used only when the fiscal register still reports its register id.
				// Otherwise the row is built without a register.
				if (mapping != null &&
					Device.FiscalRegisterPaymentTypeInfo.Any(typeInfo => typeInfo.RegisterId == mapping.RegisterId))
				{
					var registerId = mapping.RegisterId == ""
						? CommonLocalResources.DefaultTaxName
						: mapping.RegisterId;
					var registerName = Device.FiscalRegisterPaymentTypeInfo.Single(o => o.RegisterId == registerId).RegisterName;

					ptr = new PaymentTypeWithRegister(pt, registerId, registerName);
				}
				else
				{
					ptr = new PaymentTypeWithRegister(pt);
				}

				paymentTypes.Add(ptr);
			}

			return paymentTypes;
		}

		/// <summary>
		/// Returns a lazy sequence with one row per tax category, plus a final row with a null
		/// category. Each row carries its mapped tax item or a default item.
		/// </summary>
		private IEnumerable<TaxWithRegister> LoadTaxDataSource()
		{
			// The fallback item for rows without a valid mapping, shaped like the default entry
			// added in CashRegisterQueryInfo.
			var defaultTaxItem = new FiscalRegisterTaxItem()
			{
				TaxId = string.Empty,
				TaxPercent = 0,
				IsTaxable = false,
				TaxName = HardwareSetupLocalResources.DefaultValue
			};

			// The appended null category lets a tax item be chosen for "no category".
			// SaveTaxCategories saves it with a null id.
			return Services.Hardware.GetTaxCategories()
				           .Concat(EnumerableEx.Return<TaxCategory>(null))
						   .Select(taxCategoryEntity =>
						   {
							   var mapping = GetTaxMapping(Device, taxCategoryEntity?.Id);

							   // A mapped item is kept only when Device.TaxItems still has an item
							   // with the same TaxId. Otherwise the default item is used.
							   var taxItem = mapping != null && Device.TaxItems.Any(item => item.TaxId == mapping.TaxItem.TaxId)
								                ? mapping.TaxItem
								                : defaultTaxItem;

							   return new TaxWithRegister(taxCategoryEntity, taxItem);
						   });
        }

        /// <summary>
        /// Returns the first mapping whose category id equals the given one. Null matches a mapping
        /// saved with a null id.
        /// </summary>
        private static TaxCategoryToTaxItemMapping GetTaxMapping(CashRegister cashRegister, Guid? taxCategoryId)
        {
            return cashRegister.TaxCategoryToTaxItemMapping.FirstOrDefault(item => item.TaxCategoryId == taxCategoryId);
        }

        /// <summary>
        /// Replaces the device's payment register info and tax items. External devices take them
        /// from their settings, and internal devices from a QueryInfoTask sent through the agent
        /// service.
        /// </summary>
        private void CashRegisterQueryInfo() {
			// The external path always succeeds and returns before the agent service is contacted.
			if (Device.External) {
				var externalDeviceSettings = (ExternalCashRegisterSettings) this.Settings;

				// Lazy projections, enumerated by the AddRange calls below.
				var paymentTypesInfo = externalDeviceSettings.FiscalRegisterPaymentItems
				                                             .Select(pt => new FiscalRegisterPaymentTypeInfo {
					                                                 RegisterId = pt.PaymentId,
					                                                 RegisterName = pt.PaymentName
				                                                 });

				var taxesInfo = externalDeviceSettings.FiscalRegisterTaxItems
				                                      .Select(ti => new FiscalRegisterTaxItem {
					                                              TaxId = ti.TaxId,
					                                              IsTaxable = ti.IsTaxable,
					                                              IsCalculated = ti.IsCalculated,
					                                              TaxPercent = ti.TaxPercent,
					                                              TaxName = ti.TaxName
				                                              });

				Device.FiscalRegisterPaymentTypeInfo.Clear();
				Device.FiscalRegisterPaymentTypeInfo.AddRange(paymentTypesInfo);
				Device.TaxItems.Clear();
				// The default entry with an empty TaxId is always first, followed by the settings'
				// tax items.
				Device.TaxItems.Add(new FiscalRegisterTaxItem {
					TaxId = string.Empty,
					TaxPercent = 0,
					IsTaxable = false,
					TaxName = HardwareSetupLocalResources.DefaultValue
				});
				Device.TaxItems.AddRange(taxesInfo);

				return;
			}

			AgentPostResult res = null;
			// A synchronous call to the agent that owns the device.
			try {
				var task = new QueryInfoTask(true, Guid.NewGuid(), Device.Id);
				res = ServiceClientFactory.AgentService.ExecuteDeviceTask(Device.AgentId, task)
					                      .CallSync();
			} catch (BrarovoServiceException ex) {
				// A service failure is logged as a warning and leaves res null, so the method
				// returns below without changing the device lists.
				base.Log.WarnFormat("Unable to get fiscal register settings. {0}", ex.Message);
						// сильно ругаться не будем - таск при автоматическом заустке
						// может и не выполняться, если устройство запускается вручную
			}

			// A missing result, a result of another type or an unsuccessful result leaves the
			// device lists as they were.
			var querInfoResult = res as QueryInfoResult;
			if (querInfoResult == null || !querInfoResult.Success)
				return;

			Device.FiscalRegisterPaymentTypeInfo.Clear();
			Device.FiscalRegisterPaymentTypeInfo.AddRange(querInfoResult.PaymentTypesInfo);

			// The default entry uses an empty TaxId, so a reported item without an id is rejected
			// before the tax list is replaced. The payment list has already been replaced at this
			// point.
			if (querInfoResult.TaxesInfo.Any(item => string.IsNullOrEmpty(item.TaxId))) {
				throw new InvalidOperationException("TaxId must NOT be empty");
			}

			// Same layout as the external path: the default entry first, then the reported items.
			Device.TaxItems.Clear();
			Device.TaxItems.Add(new FiscalRegisterTaxItem
			{
				TaxId = string.Empty,
				TaxPercent = 0,
				IsTaxable = false,
				TaxName = HardwareSetupLocalResources.DefaultValue
			});
			Device.TaxItems.AddRange(querInfoResult.TaxesInfo);
		}

		#region Validation

        /// <summary>
        /// True only when the name, host address and cash number checks all pass.
        /// </summary>
        private bool CalculateIsValidInput() {
            return IsValidName && IsValidHostAddress && IsValidCashNumber;
        }

        /// <summary>
        /// The name must contain a non-space character and be at most 100 characters long. For
        /// example, "   " fails and 101 characters fail.
        /// </summary>
        private bool CalculateIsValidName() {
            return !Name.IsNullOrWhiteSpace() && Name.NullSafeLength() <= 100;
        }

        /// <summary>
        /// A hidden host address always passes, so COM connections are not blocked by an empty
        /// host.
        /// </summary>
        private bool CalculateIsValidHostAddress() {
            if (!HostAddressVisible) {
                return true;
            }
            // Requires four dot-separated groups of one to three digits. Only the shape is
            // checked, so a value with three groups fails while large numbers in a group pass.
            return !HostAddress.IsNullOrWhiteSpace() && Regex.IsMatch(HostAddress, @"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$");
        }

        /// <summary>
        /// Fails when the current CashNumber appears among the values fetched in the constructor.
        /// </summary>
        private bool CalculateIsValidCashNumber() {
			return !usedCashRegisterNumbersMap.Values.Contains(CashNumber);
        }

		#endregion
		}
    }

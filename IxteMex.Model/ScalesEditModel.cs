/*
 * Backs an edit form for one scale device. The constructor reads the device's driver kind and
 * stored scale settings into bindable dependency properties, builds the driver-model list for that
 * driver kind, and sets which fields the form shows. Changing PortType re-runs TypePropertyChanged
 * to switch between serial and network fields. A static dependency tracker recomputes the
 * read-only IsValid* flags from the edited values and folds them into IsValidInput. Save writes
 * the edited values back into the same device object and its settings.
 */
using System;
using System.Linq;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;

namespace IxteMex.Model {
	/// <summary>
	/// Editable view of a Brarovo.Data.ScaleDevice; edits live in dependency properties until Save
	/// copies them onto Device.
	/// </summary>
	internal class ScalesEditModel : IxteMex.Common.Ui.MvcFramework.DisposableModelBase<ScalesEditModel>, IScalesEditModel, IDeviceItemModel {

		
        /// <summary>
        /// True only for the CAS, Massa and ShtrihPrint driver kinds. It is computed from readonly
        /// flags, so it never changes after construction.
        /// </summary>
        public bool ToggleTypeEnabled => isCasDriver || isMassaDriver || isShtrihPrintDriver;
		
		public Brarovo.Data.ScaleDevice Device { get; set; }

		/// <summary>
		/// Builds a new DeviceItem around Device on every read, so two reads give distinct
		/// instances.
		/// </summary>
		public IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.DeviceItem DeviceItem {
			get {
				return new IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.DeviceItem(Device);
			}
		}

		/// <summary>
		/// Driver-model choices for the current driver kind, or null for driver kinds without a
		/// list (ShtrihPrint, NciEcr and any other). Each item's Index equals its list position.
		/// That lets ReadSettings look up the stored driver number by position and SaveSettings
		/// store Index back.
		/// </summary>
		public System.Collections.Generic.IList<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.IScaleItem> DriversMap { get; set; }
		/// <summary>
		/// Numeric format strings with zero to three decimals, offered for PriceFormat.
		/// </summary>
		public System.Collections.Generic.IList<System.String> PriceFormatMap { get; set; }

		/// <summary>
		/// Driver-kind flags, set once in the constructor from the runtime type of device.Driver
		/// and used by every visibility rule. A driver of none of the six tested types leaves all
		/// of them false.
		/// </summary>
		private readonly bool isShtrihDriver;
		private readonly bool isCasDriver;
		private readonly bool isDigiDriver;
		private readonly bool isMassaDriver;
		private readonly bool isShtrihPrintDriver;
		private readonly bool isNciErcDriver;
		

    	/// <summary>
    	/// isNewDevice only hides the remove and change-model buttons. The order matters:
    	/// DriversMap must exist before ReadSettings indexes it and before TypePropertyChanged
    	/// picks from it, and tracking starts last, once every field has its loaded value.
    	/// </summary>
    	public ScalesEditModel(Brarovo.Data.ScaleDevice device, Brarovo.Data.ScaleDriverSettings settings, bool isNewDevice) {
			if(device == null)
				throw new ArgumentNullException("device");
			
			if(settings == null)
				throw new ArgumentNullException("settings");

			this.Device = device;

			isShtrihDriver = device.Driver is Brarovo.Data.ShtrihScaleDriver;
			isCasDriver = device.Driver is Brarovo.Data.CASScaleDriver;
			isDigiDriver = device.Driver is Brarovo.Data.DigiScaleDriver;
			isMassaDriver = device.Driver is Brarovo.Data.MassaScaleDriver;
			isShtrihPrintDriver = device.Driver is Brarovo.Data.ShtrihPrintScaleDriver;
			isNciErcDriver = device.Driver is Brarovo.Data.NciEcrScaleDriver;
			RemoveButtonVisible = !isNewDevice;
			ChangeModelVisible = !isNewDevice;

			Name = Device.Name.Value;
			// The port type is a localized string in the settings. Only an exact match with the
			// TCP resource text gives Tcpip; anything else, including null, falls back to Com.
			// ReadSettings repeats this from Device.Settings when that is a ScaleDriverSettings.
			PortType = settings.PortType == IxteMex.Localization.Resources.HardwareSetupLocalResources.DevicePortType_TCP
				? ScalesType.Tcpip
				: ScalesType.Com;

			// The CAS list has three two-argument items without TCP support at positions 0 to 2.
			// Every item from position 3 on supports TCP.
			if (isCasDriver) {
				DriversMap = new System.Collections.Generic.List<IScaleItem> 
				{
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetCasDriverMapKg, 0),
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetCasDriverMapGramm, 1),
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetCasDriver_AD, 2),
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetCasDriver_LP15, true, 3),
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetCasDriver_LP16, true, 4),
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetCasDriver_CL5000J_SM, true, 5),
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetCasDriver_CL5000J_DM, true, 6),
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetCasDriver_CL5000, true, 7),
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetCasDriver_CWM4000, true, 8),
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetCasDriver_WMNano, true, 9),
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetCasDriver_Primer5, true, 10),
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetCasDriver_CL3000, true, 11),
				}; 
			}
			else if (isDigiDriver) {
				// Digi and Massa each get a single TCP-capable model at position 0.
				DriversMap = new System.Collections.Generic.List<IScaleItem> 
				{
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetDigiDriver_SM, true, 0),
				}; 
			}
			else if (isMassaDriver) {
				DriversMap = new System.Collections.Generic.List<IScaleItem> 
				{
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetMassaDriverMapVpm, true, 0),
				}; 
			}
			else if (isShtrihDriver) {
				DriversMap = new System.Collections.Generic.List<IScaleItem> 
				{
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetShtrihDriverMapShtrihUniversal, 0),
					new ScaleItem(IxteMex.Localization.Resources.HardwareSetupLocalResources.ScaleSheetShtrihDriverMapShtrihPos2, 1),
				}; 
			}

			PriceFormatMap = new System.Collections.Generic.List<System.String>() { "0", "0.0", "0.00", "0.000" };

			ReadSettings();

			// DriverTypeVisible is true exactly for the four driver kinds that received a
			// DriversMap above, so the model picker appears only when there is a list behind it.
			PasswordVisible = isShtrihPrintDriver;
			DriverTypeVisible = isShtrihDriver || isCasDriver || isDigiDriver || isMassaDriver;
			PriceFormatVisible = isCasDriver || isMassaDriver;

			// Sets the port-dependent visibility explicitly, overwriting the PortNumberVisible
			// value from ReadSettings. It may also replace a selected model that lacks TCP
			// support.
			TypePropertyChanged();
			// Starts the shared static Tracker on this instance after every source property holds
			// its loaded value.
			StartTracking(Tracker);
		}


		/// <summary>
		/// Copies Device state into the bindable properties. Only a ScaleDriverSettings supplies
		/// the connection fields; otherwise they keep their defaults, while Name, Terminal and
		/// PortNumberVisible are still set.
		/// </summary>
		private void ReadSettings() {
			Name = Device.Name.Value;

			var s = Device.Settings as Brarovo.Data.ScaleDriverSettings;

			if(s != null) {
				// Autorun is read through the base Device.Settings object, while the other fields
				// come from the cast settings.
				Autorun = Device.Settings.Autorun;

				ScaleName = s.ScaleName;
				PortNumber = s.PortNumber;
				TimeStable = s.TimeStableInMs;
				// A stored width outside 1..512 is replaced by 28. For example, 0 or 600 load as
				// 28 and 40 loads as 40, so the field starts valid under
				// CalculateIsValidDescriptionWidth.
				DescriptionWidth = (s.LabelDescriptionWidth > 0 && s.LabelDescriptionWidth <= 512) ? s.LabelDescriptionWidth : 28;
				PortTimeout = s.PortTimeoutInMs;
				PriceFormat = s.PriceFormat;

				PortType = s.PortType == IxteMex.Localization.Resources.HardwareSetupLocalResources.DevicePortType_TCP
					? ScalesType.Tcpip
					: ScalesType.Com;

				Address = s.Address;
				RemoteTcpPort = s.RemoteTcpPort;
				LocalUdpPort = s.LocalUdpPort;
				RemoteUdpPort = s.RemoteUdpPort;

				Password = s.Password;
				BaudRate = s.BaudRate;
				// The stored driver number is used as a list position. With no map the result is
				// null; otherwise the number must lie between 0 and Count - 1 (0 or 1 for Shtrih),
				// or the List indexer throws ArgumentOutOfRangeException.
				ScaleDriver = DriversMap?[s.Driver];
			}

			Terminal = Device.Terminal;
			PortNumberVisible = isDigiDriver;
		}

		#region ReadOnly dependency property keys

		/// <summary>
		/// Keys for the read-only validity flags. They are private so only the tracker writes them,
		/// and each starts as false.
		/// </summary>
		private static readonly System.Windows.DependencyPropertyKey IsValidNamePropertyKey = RegisterReadOnly<bool>(o => o.IsValidName, false);
		
		
		private static readonly System.Windows.DependencyPropertyKey IsValidPortNumberPropertyKey = RegisterReadOnly<bool>(o => o.IsValidPortNumber, false);
		
		
		private static readonly System.Windows.DependencyPropertyKey IsValidLocalUdpPortPropertyKey = RegisterReadOnly<bool>(o => o.IsValidLocalUdpPort, false);
		
		
		private static readonly System.Windows.DependencyPropertyKey IsValidRemoteUdpPortPropertyKey = RegisterReadOnly<bool>(o => o.IsValidRemoteUdpPort, false);
		
		
		private static readonly System.Windows.DependencyPropertyKey IsValidRemoteTcpPortPropertyKey = RegisterReadOnly<bool>(o => o.IsValidRemoteTcpPort, false);
		
		
		private static readonly System.Windows.DependencyPropertyKey IsValidPortTimeoutPropertyKey = RegisterReadOnly<bool>(o => o.IsValidPortTimeout, false);
		
		
		private static readonly System.Windows.DependencyPropertyKey IsValidTimeStablePropertyKey = RegisterReadOnly<bool>(o => o.IsValidTimeStable, false);
		
		
		private static readonly System.Windows.DependencyPropertyKey IsValidDescriptionWidthPropertyKey = RegisterReadOnly<bool>(o => o.IsValidDescriptionWidth, false);
		
		
		private static readonly System.Windows.DependencyPropertyKey IsValidAddressPropertyKey = RegisterReadOnly<bool>(o => o.IsValidAddress, false);
		
		
		private static readonly System.Windows.DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly<bool>(o => o.IsValidInput, false);
		
		#endregion

		#region Dependency properties

		/// <summary>
		/// Read/write bindable properties, each a DependencyProperty with a CLR wrapper over
		/// GetValue and SetValue.
		/// </summary>
		public static readonly System.Windows.DependencyProperty NameProperty = Register<string>(o => o.Name);
		
		public string Name {
			get { return (string)GetValue(NameProperty); }
			set { SetValue(NameProperty, value); }
		}

		/// <summary>
		/// The only property here registered with a change callback: any PortType change calls
		/// PortTypeChanged_UpdateCache, which re-runs TypePropertyChanged.
		/// </summary>
		public static readonly System.Windows.DependencyProperty PortTypeProperty = Register<ScalesType>(o => o.PortType, PortTypeChanged_UpdateCache);

		public ScalesType PortType {
			get { return (ScalesType) GetValue(PortTypeProperty); }
			set { SetValue(PortTypeProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty AutorunProperty = Register<bool>(o => o.Autorun);
		
		public bool Autorun {
			get { return (bool)GetValue(AutorunProperty); }
			set { SetValue(AutorunProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty ScaleNameProperty = Register<string>(o => o.ScaleName);
		
		public string ScaleName {
			get { return (string)GetValue(ScaleNameProperty); }
			set { SetValue(ScaleNameProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty PortNumberProperty = Register<int>(o => o.PortNumber);
		
		public int PortNumber {
			get { return (int)GetValue(PortNumberProperty); }
			set { SetValue(PortNumberProperty, value); }
		}

		public static readonly System.Windows.DependencyProperty TimeStableProperty = Register<int>(o => o.TimeStable);

		public int TimeStable {
			get { return (int)GetValue(TimeStableProperty); }
			set { SetValue(TimeStableProperty, value); }
		}

		public static readonly System.Windows.DependencyProperty DescriptionWidthProperty = Register<int>(o => o.DescriptionWidth);
		
		public int DescriptionWidth {
			get { return (int)GetValue(DescriptionWidthProperty); }
			set { SetValue(DescriptionWidthProperty, value); }
		}

		public static readonly System.Windows.DependencyProperty PortTimeoutProperty = Register<int>(o => o.PortTimeout);

		public int PortTimeout {
			get { return (int)GetValue(PortTimeoutProperty); }
			set { SetValue(PortTimeoutProperty, value); }
		}

		public static readonly System.Windows.DependencyProperty PriceFormatProperty = Register<string>(o => o.PriceFormat);
		
		public string PriceFormat {
			get { return (string)GetValue(PriceFormatProperty); }
			set { SetValue(PriceFormatProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty AddressProperty = Register<string>(o => o.Address);
		
		public string Address {
			get { return (string)GetValue(AddressProperty); }
			set { SetValue(AddressProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty RemoteTcpPortProperty = Register<int>(o => o.RemoteTcpPort);
		
		public int RemoteTcpPort {
			get { return (int)GetValue(RemoteTcpPortProperty); }
			set { SetValue(RemoteTcpPortProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty LocalUdpPortProperty = Register<int>(o => o.LocalUdpPort);
		
		public int LocalUdpPort {
			get { return (int)GetValue(LocalUdpPortProperty); }
			set { SetValue(LocalUdpPortProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty RemoteUdpPortProperty = Register<int>(o => o.RemoteUdpPort);
		
		public int RemoteUdpPort {
			get { return (int)GetValue(RemoteUdpPortProperty); }
			set { SetValue(RemoteUdpPortProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty PasswordProperty = Register<string>(o => o.Password);
		
		public string Password {
			get { return (string)GetValue(PasswordProperty); }
			set { SetValue(PasswordProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty BaudRateProperty = Register<int>(o => o.BaudRate);
		
		public int BaudRate {
			get { return (int)GetValue(BaudRateProperty); }
			set { SetValue(BaudRateProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty TerminalProperty = Register<Brarovo.Data.Terminal>(o => o.Terminal);
		
		public Brarovo.Data.Terminal Terminal {
			get { return (Brarovo.Data.Terminal)GetValue(TerminalProperty); }
			set { SetValue(TerminalProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty ScaleDriverProperty = Register<IScaleItem>(o => o.ScaleDriver);
		
		/// <summary>
		/// Selected entry of DriversMap. It is null when there is no map, and then SaveSettings
		/// keeps the stored driver number.
		/// </summary>
		public IScaleItem ScaleDriver {
			get { return (IScaleItem)GetValue(ScaleDriverProperty); }
			set { SetValue(ScaleDriverProperty, value); }
		}
		
		/// <summary>
		/// Visibility flags for the form fields, set by the constructor, ReadSettings and
		/// TypePropertyChanged. AddressVisible also feeds address validation through the tracker.
		/// </summary>
		public static readonly System.Windows.DependencyProperty AddressVisibleProperty = Register<bool>(o => o.AddressVisible);
		
		public bool AddressVisible {
			get { return (bool)GetValue(AddressVisibleProperty); }
			set { SetValue(AddressVisibleProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty BaudVisibleProperty = Register<bool>(o => o.BaudVisible);
		
		public bool BaudVisible {
			get { return (bool)GetValue(BaudVisibleProperty); }
			set { SetValue(BaudVisibleProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty PortNumberVisibleProperty = Register<bool>(o => o.PortNumberVisible);
		
		public bool PortNumberVisible {
			get { return (bool)GetValue(PortNumberVisibleProperty); }
			set { SetValue(PortNumberVisibleProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty RemoteTcpVisibleProperty = Register<bool>(o => o.RemoteTcpVisible);
		
		public bool RemoteTcpVisible {
			get { return (bool)GetValue(RemoteTcpVisibleProperty); }
			set { SetValue(RemoteTcpVisibleProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty RemoteUpdVisibleProperty = Register<bool>(o => o.RemoteUpdVisible);
		
		public bool RemoteUpdVisible {
			get { return (bool)GetValue(RemoteUpdVisibleProperty); }
			set { SetValue(RemoteUpdVisibleProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty LocalUpdVisibleProperty = Register<bool>(o => o.LocalUpdVisible);
		
		public bool LocalUpdVisible {
			get { return (bool)GetValue(LocalUpdVisibleProperty); }
			set { SetValue(LocalUpdVisibleProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty TimeStableVisibleProperty = Register<bool>(o => o.TimeStableVisible);
		
		public bool TimeStableVisible {
			get { return (bool)GetValue(TimeStableVisibleProperty); }
			set { SetValue(TimeStableVisibleProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty DescriptionWidthVisibleProperty = Register<bool>(o => o.DescriptionWidthVisible);
		
		public bool DescriptionWidthVisible {
			get { return (bool)GetValue(DescriptionWidthVisibleProperty); }
			set { SetValue(DescriptionWidthVisibleProperty, value); }
		}

		public static readonly System.Windows.DependencyProperty PortTimeoutVisibleProperty = Register<bool>(o => o.PortTimeoutVisible);

		public bool PortTimeoutVisible {
			get { return (bool)GetValue(PortTimeoutVisibleProperty); }
			set { SetValue(PortTimeoutVisibleProperty, value); }
		}

		public static readonly System.Windows.DependencyProperty PriceFormatVisibleProperty = Register<bool>(o => o.PriceFormatVisible);
		
		public bool PriceFormatVisible {
			get { return (bool)GetValue(PriceFormatVisibleProperty); }
			set { SetValue(PriceFormatVisibleProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty PasswordVisibleProperty = Register<bool>(o => o.PasswordVisible);
		
		public bool PasswordVisible {
			get { return (bool)GetValue(PasswordVisibleProperty); }
			set { SetValue(PasswordVisibleProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty DriverTypeVisibleProperty = Register<bool>(o => o.DriverTypeVisible);
		
		public bool DriverTypeVisible {
			get { return (bool)GetValue(DriverTypeVisibleProperty); }
			set { SetValue(DriverTypeVisibleProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty RemoveButtonVisibleProperty = Register<bool>(o => o.RemoveButtonVisible);
		
		public bool RemoveButtonVisible {
			get { return (bool)GetValue(RemoveButtonVisibleProperty); }
			set { SetValue(RemoveButtonVisibleProperty, value); }
		}
		
		public static readonly System.Windows.DependencyProperty ChangeModelVisibleProperty = Register<bool>(o => o.ChangeModelVisible);
		
		public bool ChangeModelVisible {
			get { return (bool)GetValue(ChangeModelVisibleProperty); }
			set { SetValue(ChangeModelVisibleProperty, value); }
		}
		
		/// <summary>
		/// Public read-only views of the private keys. They have getters only, so bindings can read
		/// them but not set them.
		/// </summary>
		public static readonly System.Windows.DependencyProperty IsValidNameProperty = IsValidNamePropertyKey.DependencyProperty;
		
		
		public bool IsValidName {
			get { return (bool)GetValue(IsValidNameProperty); }
		}
		
		public static readonly System.Windows.DependencyProperty IsValidPortNumberProperty = IsValidPortNumberPropertyKey.DependencyProperty;
		
		
		public bool IsValidPortNumber {
			get { return (bool)GetValue(IsValidPortNumberProperty); }
		}
		
		public static readonly System.Windows.DependencyProperty IsValidLocalUdpPortProperty = IsValidLocalUdpPortPropertyKey.DependencyProperty;
		
		
		public bool IsValidLocalUdpPort {
			get { return (bool)GetValue(IsValidLocalUdpPortProperty); }
		}
		
		public static readonly System.Windows.DependencyProperty IsValidRemoteUdpPortProperty = IsValidRemoteUdpPortPropertyKey.DependencyProperty;
		
		
		public bool IsValidRemoteUdpPort {
			get { return (bool)GetValue(IsValidRemoteUdpPortProperty); }
		}
		
		public static readonly System.Windows.DependencyProperty IsValidRemoteTcpPortProperty = IsValidRemoteTcpPortPropertyKey.DependencyProperty;
		
		
		public bool IsValidRemoteTcpPort {
			get { return (bool)GetValue(IsValidRemoteTcpPortProperty); }
		}

		public static readonly System.Windows.DependencyProperty IsValidPortTimeoutProperty = IsValidPortTimeoutPropertyKey.DependencyProperty;

		public bool IsValidPortTimeout {
			get { return (bool)GetValue(IsValidPortTimeoutProperty); }
		}
		
		public static readonly System.Windows.DependencyProperty IsValidTimeStableProperty = IsValidTimeStablePropertyKey.DependencyProperty;
		
		
		public bool IsValidTimeStable {
			get { return (bool)GetValue(IsValidTimeStableProperty); }
		}
		
		public static readonly System.Windows.DependencyProperty IsValidDescriptionWidthProperty = IsValidDescriptionWidthPropertyKey.DependencyProperty;
		
		
		public bool IsValidDescriptionWidth {
			get { return (bool)GetValue(IsValidDescriptionWidthProperty); }
		}
		
		public static readonly System.Windows.DependencyProperty IsValidAddressProperty = IsValidAddressPropertyKey.DependencyProperty;
		
		
		public bool IsValidAddress {
			get { return (bool)GetValue(IsValidAddressProperty); }
		}
		
		public static readonly System.Windows.DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;
		
		
		public bool IsValidInput {
			get { return (bool)GetValue(IsValidInputProperty); }
		}
		#endregion

		
		/// <summary>
		/// Public entry point that writes the edits onto Device and its settings in place.
		/// </summary>
		public void Save() {
			SaveSettings();
		}

		private void SaveSettings() {
			// The name is stored as a new LocalizableValue built from the single edited string.
			Device.Name = new Brarovo.Data.LocalizableValue(Name);
			var s = Device.Settings as Brarovo.Data.ScaleDriverSettings;

			// When Device.Settings is not a ScaleDriverSettings only the name is written. Autorun,
			// Terminal and every connection field are then left untouched.
			if (s != null) {
				Device.Settings.Autorun = Autorun;

				s.ScaleName = ScaleName;
				s.PortNumber = PortNumber;
				s.TimeStableInMs = TimeStable;
				s.LabelDescriptionWidth = DescriptionWidth;
				s.PortTimeoutInMs = PortTimeout;
				s.PriceFormat = PriceFormat;

				// Inverse of the read mapping: Com writes the COM resource text and any other
				// value writes the TCP text, so a saved device reads back with the same PortType.
				s.PortType = PortType == ScalesType.Com
					? IxteMex.Localization.Resources.HardwareSetupLocalResources.DevicePortType_COM
					: IxteMex.Localization.Resources.HardwareSetupLocalResources.DevicePortType_TCP;

				s.Address = Address;
				s.RemoteTcpPort = RemoteTcpPort;
				s.LocalUdpPort = LocalUdpPort;
				s.RemoteUdpPort = RemoteUdpPort;

				s.Password = Password;
				s.BaudRate = BaudRate;

				Device.Terminal = Terminal;

				// Index, not list position, is stored. For the lists built in the constructor the
				// two coincide.
				if (ScaleDriver != null)
					s.Driver = ScaleDriver.Index;
			}
		}

		/// <summary>
		/// Shows network fields for Tcpip and serial fields otherwise. Example: a Massa device on
		/// TCP gets address, remote TCP, both UDP fields and a timeout, but no stable-time or width
		/// field. On COM the same device gets baud rate, port number and timeout.
		/// </summary>
		private void TypePropertyChanged() {
			if (PortType == ScalesType.Tcpip) {
				AddressVisible = true;
				BaudVisible = false;
				PortNumberVisible = false;
				RemoteTcpVisible = isMassaDriver || isCasDriver;
				RemoteUpdVisible = isMassaDriver || isCasDriver;
				LocalUpdVisible = isMassaDriver || isCasDriver;
				TimeStableVisible = isCasDriver || isShtrihDriver || isDigiDriver || isShtrihPrintDriver || isNciErcDriver;
				DescriptionWidthVisible = isCasDriver;
				PortTimeoutVisible = true;
				
				// A selected model without TCP support is swapped for the first entry whose
				// SupportsTcp is true. For CAS that is the entry at position 3. A null selection
				// is left as is.
				if (ScaleDriver != null && !ScaleDriver.SupportsTcp) {
					ScaleDriver = DriversMap.First(s => s.SupportsTcp);
				}
			}
			else {
				AddressVisible = false;
				BaudVisible = true;
				PortNumberVisible = true;
				RemoteTcpVisible = false;
				RemoteUpdVisible = false;
				LocalUpdVisible = false;
				TimeStableVisible = isCasDriver || isShtrihDriver || isDigiDriver || isShtrihPrintDriver || isNciErcDriver;
				DescriptionWidthVisible = isCasDriver;
				// On serial the timeout is shown only for CAS, Shtrih, Digi and Massa, while on
				// TCP it is always shown.
				PortTimeoutVisible = isCasDriver || isShtrihDriver || isDigiDriver || isMassaDriver;
			}
		}

		#region Calculable bindings

		/// <summary>
		/// Shared by all instances. Each AddDependency names a read-only key, its calculator and
		/// the properties whose changes trigger a recalculation. IsValidInput depends on every
		/// per-field flag, so a change to any field flows through to it.
		/// </summary>
		private readonly static IxteMex.Common.Ui.DependencyTracking.DependenciesTracker<ScalesEditModel> Tracker =
			new IxteMex.Common.Ui.DependencyTracking.DependenciesTracker<ScalesEditModel>()

				.AddDependency(IsValidNamePropertyKey, c => c.CalculateIsValidName(), NameProperty)
				.AddDependency(IsValidAddressPropertyKey, c => c.CalculateIsValidAddress(), AddressProperty, AddressVisibleProperty)
				.AddDependency(IsValidDescriptionWidthPropertyKey, c => c.CalculateIsValidDescriptionWidth(), DescriptionWidthProperty)
				.AddDependency(IsValidLocalUdpPortPropertyKey, c => c.CalculateIsValidLocalUdpPort(), LocalUdpPortProperty)
				.AddDependency(IsValidPortNumberPropertyKey, c => c.CalculateIsValidPortNumber(), PortNumberProperty)
				.AddDependency(IsValidPortTimeoutPropertyKey, c => c.CalculateIsValidPortTimeout(), PortTimeoutProperty)
				.AddDependency(IsValidRemoteTcpPortPropertyKey, c => c.CalculateIsValidRemoteTcpPort(), RemoteTcpPortProperty)
				.AddDependency(IsValidRemoteUdpPortPropertyKey, c => c.CalculateIsValidRemoteUdpPort(), RemoteUdpPortProperty)
				.AddDependency(IsValidTimeStablePropertyKey, c => c.CalculateIsValidTimeStable(), TimeStableProperty)
				.AddDependency(IsValidInputPropertyKey, c => c.CalculateIsValidInput(), IsValidInputProperty, IsValidNameProperty, IsValidAddressProperty, IsValidDescriptionWidthProperty, IsValidLocalUdpPortProperty, IsValidPortNumberProperty, IsValidPortTimeoutProperty, IsValidRemoteTcpPortProperty, IsValidRemoteUdpPortProperty, IsValidTimeStableProperty)
				;

		/// <summary>
		/// Valid when the name has a non-blank character and at most 100 characters; a
		/// 101-character name fails.
		/// </summary>
		private bool CalculateIsValidName() {
			return !Name.IsNullOrWhiteSpace() && !(Name.NullSafeLength() > 100);
		}

		private bool CalculateIsValidInput() {
			// Overall flag for the form, false as soon as any single field check is false.
			return IsValidName && IsValidPortNumber && IsValidAddress && IsValidDescriptionWidth && IsValidLocalUdpPort && IsValidPortTimeout && IsValidRemoteTcpPort && IsValidRemoteUdpPort && IsValidTimeStable;
		}

		/// <summary>
		/// Only an upper bound is checked: 255 passes and 256 fails.
		/// </summary>
		private bool CalculateIsValidPortNumber() {
			return PortNumber <= 255;
		}

		/// <summary>
		/// 65535 passes and 65536 fails; the same bound applies to both remote ports below.
		/// </summary>
		private bool CalculateIsValidLocalUdpPort() {
			return LocalUdpPort <= 65535;
		}

		private bool CalculateIsValidRemoteUdpPort() {
			return RemoteUdpPort <= 65535;
		}

		private bool CalculateIsValidRemoteTcpPort() {
			return RemoteTcpPort <= 65535;
		}

		/// <summary>
		/// Milliseconds in 1..60000: 0 fails, 60000 passes and 60001 fails.
		/// </summary>
		private bool CalculateIsValidPortTimeout() {
			return PortTimeout > 0 && PortTimeout <= 60000;
		}

		/// <summary>
		/// Same 1..60000 millisecond range as the port timeout.
		/// </summary>
		private bool CalculateIsValidTimeStable() {
			return TimeStable > 0 && TimeStable <= 60000;
		}

		/// <summary>
		/// Same 1..512 range that ReadSettings enforces on load by substituting 28.
		/// </summary>
		private bool CalculateIsValidDescriptionWidth() {
			return DescriptionWidth > 0 && DescriptionWidth <= 512;
		}

		private bool CalculateIsValidAddress() {
			// && binds tighter than ||, so a hidden address field is always valid. A visible one
			// must be non-blank and match four dot-separated groups of one to three digits, so a
			// host name fails. Because AddressVisible is a tracked source, switching to COM
			// revalidates the address as true.
			return !AddressVisible || !Address.IsNullOrWhiteSpace() && System.Text.RegularExpressions.Regex.IsMatch(Address, "^\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}$");
		}
		
		/// <summary>
		/// Change callback for PortTypeProperty. It is static because it is registered with the
		/// property, and it reaches the instance through self.
		/// </summary>
		private static void PortTypeChanged_UpdateCache(ScalesEditModel self, Brarovo.Framework.DpChangedEventArgs<ScalesType> e) {
			self.TypePropertyChanged();
		}

		#endregion

		/// <summary>
		/// Immutable entry of DriversMap holding a display name, the stored driver number and
		/// whether the model may be used over TCP.
		/// </summary>
		private struct ScaleItem : IScaleItem {

			/// <summary>
			/// The two-argument form always sets SupportsTcp to false.
			/// </summary>
			public ScaleItem(string name, int index) {
				Name = name;
				SupportsTcp = false;
				Index = index;
			}

			public ScaleItem(string name, bool supportsTcp, int index) {
				Name = name;
				SupportsTcp = supportsTcp;
				Index = index;
			}
			
			public string Name { get; }
			
			public int Index { get; }
			
			public bool SupportsTcp { get; }

			/// <summary>
			/// Returns the localized name, so anything that renders the item as text shows that
			/// name.
			/// </summary>
			public override string ToString() {
				return Name;
			}
		}
	}
}

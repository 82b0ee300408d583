using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Brarovo.CashServer.Services.Data.Hardware;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers.RawCommands;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;

// ReSharper disable once CheckNamespace
namespace IxteMex.Model
{
    /// <summary>
    /// Edits a printer: a port writer's driver settings (connection, page, fonts, code pages, raw
    /// commands, spooler and buffer) or an OPOS printer's name. Edits stay on the model until Save
    /// copies them to Device. Which fields show: the connection fields follow PortType; a page
    /// field shows where the driver's default page settings give it a value; a command where the
    /// driver offers commands for it; fonts for a Windows printer (the system draws its text),
    /// code pages for the others (they take bytes). Port types are stored as "LPT", "COM", "TCP"
    /// and "WIN" ("COM" and "WIN" are the ones new settings carry; the other two are our choice).
    /// </summary>
    internal class PrinterEditModel : DisposableModelBase<PrinterEditModel>, IPrinterEditModel
    {
        private static readonly string[] PortTypeNames = { "LPT", "COM", "TCP", "WIN" };

        private readonly bool isPortWriter;
        private readonly PrinterSupportedRawCommands rawCommands;
        private readonly PrinterPageSettings storedPage;

        public PrinterEditModel(AgentDevice device, bool isNewDevice)
        {
            Device = device ?? throw new ArgumentNullException(nameof(device));
            RemoveButtonVisible = !isNewDevice;
            ChangeModelVisible = !isNewDevice;
            Name = Device.NameLocal;
            Autorun = Device.Settings.Autorun;
            ProductId = (Device.Driver as CheckwayDriver)?.ProductId?._Value;
            ProductIdVisible = Device.Driver is CheckwayDriver;
            var driver = Device.Driver as PrinterDriver;
            rawCommands = driver?.GetSupportedRawCommands();
            var defaultPage = driver?.GetDefaultPageSettings() as PrinterPageSettings ?? new PrinterPageSettings();

            if (Device.Settings is PortWriterDriverSettings s)
            {
                isPortWriter = true;
                // The Windows printer is reached by its name only (DeviceHierarchy), so it keeps its type.
                ToggleTypeEnabled = !(driver is WindowsPrinterDriver);
                // A type not among the four reads as COM, the type new settings carry.
                var portType = Array.IndexOf(PortTypeNames, s.PortType);
                PortType = portType < 0 ? PrinterType.Com : (PrinterType)portType;
                LegacyPortNumber = NetworkPortNumber = s.PortNumber;
                LegacyBaudRate = s.BaudRate;
                LegacyFlowControl = s.FlowControl;
                NetworkAddress = s.Addr;
                SystemPrinterName = s.PrinterName;
                WaitPriorSend = s.WaitPriorSend;
                WaitWhileSend = s.WaitWhileSend;
                FontFamily = s.FontFamily;
                FontSize = s.FontSize;
                FontBold = s.FontBold;
                SpoolerEnabled = s.SpoolerEnabled;
                SpoolerPingInterval = s.SpoolerPingInterval;
                SpoolerTaskExpiryDuration = s.SpoolerTaskExpiryDuration;
                EnableVerbosePrintingLog = s.EnableVerbosePrintingLog;

                // Parts the settings lack come from the driver's defaults, as printing takes them.
                var printerSettings = driver.GetPrinterSettingsOrDefault(s, System.Globalization.CultureInfo.InstalledUICulture,
                    System.Globalization.CultureInfo.InstalledUICulture.TextInfo.OEMCodePage);
                storedPage = s.PageSettings ?? defaultPage;
                BufferControlEnabled = printerSettings.PrinterBufferSettings?.BufferControlEnabled ?? false;
                MaxBufferSize = printerSettings.PrinterBufferSettings?.MaxBufferSize ?? 0;
                var raw = printerSettings.RawCommandSettings;
                PrintTextRaw = raw.Text;
                BarcodeRaw = raw.Barcode;
                QrCodeRaw = raw.Qrcode;
                LogoRaw = raw.Logo;
                BellRaw = raw.Bell;
                PulseRaw = raw.Pulse;
                CodePageMapping = new ObservableCollection<ICodePageListInfo>(raw.CodePageCommandMapping.Select(m =>
                    new CodePageListInfo(driver, new CodePageCommandMapping(m.CodePage, m.Command), CodePageListItemChanged)));
            }
            else
            {
                // An OPOS printer: only its name, edited as the system printer's.
                PortType = PrinterType.Windows;
                SystemPrinterName = ((OPOSPrinterDriverSettings)Device.Settings).PrinterName;
                storedPage = defaultPage;
                CodePageMapping = new ObservableCollection<ICodePageListInfo>();
            }

            PageWidth = storedPage.PrintableWidth ?? 0;
            PageHeight = storedPage.PrintableHeight ?? 0;
            PageWidthInMm = storedPage.PrintableWidthInMm ?? 0;
            PageHeightInMm = storedPage.PrintableHeightInMm ?? 0;
            AutoWidth = storedPage.AutoWidth;
            AutoHeight = storedPage.AutoHeight;
            // Empty lines are the top indentation in lines; the lines count is the lines on a page.
            LinesCount = storedPage.LinesOnPage ?? 0;
            EmptyLines = storedPage.MarginTopInLines ?? 0;
            MarginLeft = storedPage.MarginLeft;
            MarginRight = storedPage.MarginRight;
            MarginTop = storedPage.MarginTop;
            MarginBottom = storedPage.MarginBottom;
            Dpi = storedPage.Dpi ?? 0;
            PrintOrientation = storedPage.PrintOrientation;

            PortTypeVisible = isPortWriter;
            AdvancedSettingsMenuVisible = SpoolerControlsVisible = isPortWriter;
            LinesCountVisible = EmptyLinesVisible = isPortWriter && defaultPage.LinesOnPage != null;
            // The orientation comes with the line layout, the only defaults that set it.
            PrintOrientationVisible = LinesCountVisible;
            PageWidthVisible = PageWidthInMmVisible = MarginHorizontalVisible = isPortWriter && defaultPage.PrintableWidth != null;
            PageHeightVisible = PageHeightInMmVisible = MarginVerticalVisible = isPortWriter && defaultPage.PrintableHeight != null;
            DpiVisible = isPortWriter && defaultPage.Dpi != null;
            PageAndLayoutSettingsMenuVisible = LinesCountVisible || PageWidthVisible || PageHeightVisible || DpiVisible;
            PrintTextVisible = isPortWriter && rawCommands?.Text != null;
            BarcodeVisible = isPortWriter && rawCommands?.Barcode != null;
            QrCodeVisible = isPortWriter && rawCommands?.QrCode != null;
            LogoVisible = isPortWriter && rawCommands?.Logo != null;
            BellVisible = isPortWriter && rawCommands?.Bell != null;
            PulseVisible = isPortWriter && rawCommands?.Pulse != null;
            CommandSettingsMenuVisible = PrintTextVisible || BarcodeVisible || QrCodeVisible || LogoVisible || BellVisible || PulseVisible;
            UpdatePortControls();
            UpdatePrinterPageControls(true, true);
            UpdateRawCommands();
            CodePageListItemChanged(null, null);
            StartTracking(Tracker);
        }

        public AgentDevice Device { get; set; }

        public DeviceItem DeviceItem => new DeviceItem(Device);

        public bool ToggleTypeEnabled { get; }

        #region Dependency properties

        public static readonly DependencyProperty NameProperty = Register<string>(o => o.Name);
        public static readonly DependencyProperty AutorunProperty = Register<bool>(o => o.Autorun);
        public static readonly DependencyProperty SettingsTypeProperty = Register<PrinterSettingsType>(o => o.SettingsType);
        public static readonly DependencyProperty PortTypeProperty = Register<PrinterType>(o => o.PortType, (c, e) => c.UpdatePortControls());
        public static readonly DependencyProperty LegacyPortNumberProperty = Register<int>(o => o.LegacyPortNumber);
        public static readonly DependencyProperty LegacyBaudRateProperty = Register<int>(o => o.LegacyBaudRate);
        public static readonly DependencyProperty LegacyFlowControlProperty = Register<SerialPortFlowControl>(o => o.LegacyFlowControl);
        public static readonly DependencyProperty ProductIdProperty = Register<string>(o => o.ProductId);
        public static readonly DependencyProperty WaitPriorSendProperty = Register<int>(o => o.WaitPriorSend);
        public static readonly DependencyProperty WaitWhileSendProperty = Register<int>(o => o.WaitWhileSend);
        public static readonly DependencyProperty EmptyLinesProperty = Register<int>(o => o.EmptyLines);
        public static readonly DependencyProperty LinesCountProperty = Register<int>(o => o.LinesCount);
        public static readonly DependencyProperty NetworkAddressProperty = Register<string>(o => o.NetworkAddress);
        public static readonly DependencyProperty NetworkPortNumberProperty = Register<int>(o => o.NetworkPortNumber);
        public static readonly DependencyProperty SystemPrinterNameProperty = Register<string>(o => o.SystemPrinterName);
        public static readonly DependencyProperty FontFamilyProperty = Register<string>(o => o.FontFamily);
        public static readonly DependencyProperty FontSizeProperty = Register<int>(o => o.FontSize);
        public static readonly DependencyProperty FontBoldProperty = Register<bool>(o => o.FontBold);
        public static readonly DependencyProperty PageWidthProperty = Register<int>(o => o.PageWidth);
        public static readonly DependencyProperty PageHeightProperty = Register<int>(o => o.PageHeight);
        public static readonly DependencyProperty PageWidthInMmProperty = Register<int>(o => o.PageWidthInMm);
        public static readonly DependencyProperty PageHeightInMmProperty = Register<int>(o => o.PageHeightInMm);
        public static readonly DependencyProperty AutoWidthProperty = Register<bool>(o => o.AutoWidth, (c, e) => c.UpdatePrinterPageControls(true, false));
        public static readonly DependencyProperty AutoHeightProperty = Register<bool>(o => o.AutoHeight, (c, e) => c.UpdatePrinterPageControls(false, true));
        public static readonly DependencyProperty MarginLeftProperty = Register<int>(o => o.MarginLeft);
        public static readonly DependencyProperty MarginRightProperty = Register<int>(o => o.MarginRight);
        public static readonly DependencyProperty MarginTopProperty = Register<int>(o => o.MarginTop);
        public static readonly DependencyProperty MarginBottomProperty = Register<int>(o => o.MarginBottom);
        public static readonly DependencyProperty DpiProperty = Register<int>(o => o.Dpi);
        public static readonly DependencyProperty PrintOrientationProperty = Register<PrintOrientation>(o => o.PrintOrientation);
        public static readonly DependencyProperty SpoolerEnabledProperty = Register<bool>(o => o.SpoolerEnabled, (c, e) => c.SpoolerControlsEnabled = e.NewValue);
        public static readonly DependencyProperty SpoolerPingIntervalProperty = Register<int>(o => o.SpoolerPingInterval);
        public static readonly DependencyProperty SpoolerTaskExpiryDurationProperty = Register<int>(o => o.SpoolerTaskExpiryDuration);
        public static readonly DependencyProperty EnableVerbosePrintingLogProperty = Register<bool>(o => o.EnableVerbosePrintingLog);
        public static readonly DependencyProperty MaxBufferSizeProperty = Register<int>(o => o.MaxBufferSize);
        public static readonly DependencyProperty BufferControlEnabledProperty = Register<bool>(o => o.BufferControlEnabled, (c, e) => c.MaxBufferSizeVisible = e.NewValue);
        public static readonly DependencyProperty PrintTextRawProperty = Register<string>(o => o.PrintTextRaw, (c, e) => c.UpdateRawCommands());
        public static readonly DependencyProperty BarcodeRawProperty = Register<string>(o => o.BarcodeRaw, (c, e) => c.UpdateRawCommands());
        public static readonly DependencyProperty QrCodeRawProperty = Register<string>(o => o.QrCodeRaw, (c, e) => c.UpdateRawCommands());
        public static readonly DependencyProperty LogoRawProperty = Register<string>(o => o.LogoRaw, (c, e) => c.UpdateRawCommands());
        public static readonly DependencyProperty BellRawProperty = Register<string>(o => o.BellRaw, (c, e) => c.UpdateRawCommands());
        public static readonly DependencyProperty PulseRawProperty = Register<string>(o => o.PulseRaw, (c, e) => c.UpdateRawCommands());
        public static readonly DependencyProperty PrintTextDisplayTextProperty = Register<string>(o => o.PrintTextDisplayText);
        public static readonly DependencyProperty BarcodeDisplayTextProperty = Register<string>(o => o.BarcodeDisplayText);
        public static readonly DependencyProperty QrCodeDisplayTextProperty = Register<string>(o => o.QrCodeDisplayText);
        public static readonly DependencyProperty LogoDisplayTextProperty = Register<string>(o => o.LogoDisplayText);
        public static readonly DependencyProperty BellDisplayTextProperty = Register<string>(o => o.BellDisplayText);
        public static readonly DependencyProperty PulseDisplayTextProperty = Register<string>(o => o.PulseDisplayText);
        public static readonly DependencyProperty CodePageMappingProperty = Register<ObservableCollection<ICodePageListInfo>>(o => o.CodePageMapping);
        public static readonly DependencyProperty PageAndLayoutSettingsMenuVisibleProperty = Register<bool>(o => o.PageAndLayoutSettingsMenuVisible);
        public static readonly DependencyProperty FontSettingsMenuVisibleProperty = Register<bool>(o => o.FontSettingsMenuVisible);
        public static readonly DependencyProperty CodePageSettingsMenuVisibleProperty = Register<bool>(o => o.CodePageSettingsMenuVisible);
        public static readonly DependencyProperty CommandSettingsMenuVisibleProperty = Register<bool>(o => o.CommandSettingsMenuVisible);
        public static readonly DependencyProperty AdvancedSettingsMenuVisibleProperty = Register<bool>(o => o.AdvancedSettingsMenuVisible);
        public static readonly DependencyProperty PortTypeVisibleProperty = Register<bool>(o => o.PortTypeVisible);
        public static readonly DependencyProperty NetworkAddressVisibleProperty = Register<bool>(o => o.NetworkAddressVisible);
        public static readonly DependencyProperty NetworkPortNumberVisibleProperty = Register<bool>(o => o.NetworkPortNumberVisible);
        public static readonly DependencyProperty LegacyPortNumberVisibleProperty = Register<bool>(o => o.LegacyPortNumberVisible);
        public static readonly DependencyProperty LegacyBaudRateVisibleProperty = Register<bool>(o => o.LegacyBaudRateVisible);
        public static readonly DependencyProperty LegacyFlowControlVisibleProperty = Register<bool>(o => o.LegacyFlowControlVisible);
        public static readonly DependencyProperty SystemPrinterNameVisibleProperty = Register<bool>(o => o.SystemPrinterNameVisible);
        public static readonly DependencyProperty ProductIdVisibleProperty = Register<bool>(o => o.ProductIdVisible);
        public static readonly DependencyProperty FontStyleVisibleProperty = Register<bool>(o => o.FontStyleVisible);
        public static readonly DependencyProperty FontSizeVisibleProperty = Register<bool>(o => o.FontSizeVisible);
        public static readonly DependencyProperty LinesCountVisibleProperty = Register<bool>(o => o.LinesCountVisible);
        public static readonly DependencyProperty EmptyLinesVisibleProperty = Register<bool>(o => o.EmptyLinesVisible);
        public static readonly DependencyProperty PageWidthVisibleProperty = Register<bool>(o => o.PageWidthVisible);
        public static readonly DependencyProperty PageHeightVisibleProperty = Register<bool>(o => o.PageHeightVisible);
        public static readonly DependencyProperty PageWidthInMmVisibleProperty = Register<bool>(o => o.PageWidthInMmVisible);
        public static readonly DependencyProperty PageHeightInMmVisibleProperty = Register<bool>(o => o.PageHeightInMmVisible);
        public static readonly DependencyProperty ButtonPageWidthEnabledProperty = Register<bool>(o => o.ButtonPageWidthEnabled);
        public static readonly DependencyProperty ButtonPageHeightEnabledProperty = Register<bool>(o => o.ButtonPageHeightEnabled);
        public static readonly DependencyProperty AutoWidthVisibleProperty = Register<bool>(o => o.AutoWidthVisible);
        public static readonly DependencyProperty AutoHeightVisibleProperty = Register<bool>(o => o.AutoHeightVisible);
        public static readonly DependencyProperty MarginHorizontalVisibleProperty = Register<bool>(o => o.MarginHorizontalVisible);
        public static readonly DependencyProperty MarginVerticalVisibleProperty = Register<bool>(o => o.MarginVerticalVisible);
        public static readonly DependencyProperty DpiVisibleProperty = Register<bool>(o => o.DpiVisible);
        public static readonly DependencyProperty SpoolerControlsVisibleProperty = Register<bool>(o => o.SpoolerControlsVisible);
        public static readonly DependencyProperty SpoolerControlsEnabledProperty = Register<bool>(o => o.SpoolerControlsEnabled);
        public static readonly DependencyProperty PrintTextVisibleProperty = Register<bool>(o => o.PrintTextVisible);
        public static readonly DependencyProperty BarcodeVisibleProperty = Register<bool>(o => o.BarcodeVisible);
        public static readonly DependencyProperty QrCodeVisibleProperty = Register<bool>(o => o.QrCodeVisible);
        public static readonly DependencyProperty LogoVisibleProperty = Register<bool>(o => o.LogoVisible);
        public static readonly DependencyProperty BellVisibleProperty = Register<bool>(o => o.BellVisible);
        public static readonly DependencyProperty BellRawEnabledProperty = Register<bool>(o => o.BellRawEnabled);
        public static readonly DependencyProperty PulseVisibleProperty = Register<bool>(o => o.PulseVisible);
        public static readonly DependencyProperty PulseRawEnabledProperty = Register<bool>(o => o.PulseRawEnabled);
        public static readonly DependencyProperty PrintOrientationVisibleProperty = Register<bool>(o => o.PrintOrientationVisible);
        public static readonly DependencyProperty RemoveButtonVisibleProperty = Register<bool>(o => o.RemoveButtonVisible);
        public static readonly DependencyProperty ChangeModelVisibleProperty = Register<bool>(o => o.ChangeModelVisible);
        public static readonly DependencyProperty MaxBufferSizeVisibleProperty = Register<bool>(o => o.MaxBufferSizeVisible);

        private static readonly DependencyPropertyKey IsValidNamePropertyKey = RegisterReadOnly<bool>(o => o.IsValidName, false);
        public static readonly DependencyProperty IsValidNameProperty = IsValidNamePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsValidNetworkAddressPropertyKey = RegisterReadOnly<bool>(o => o.IsValidNetworkAddress, false);
        public static readonly DependencyProperty IsValidNetworkAddressProperty = IsValidNetworkAddressPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsValidSystemPrinterNamePropertyKey = RegisterReadOnly<bool>(o => o.IsValidSystemPrinterName, false);
        public static readonly DependencyProperty IsValidSystemPrinterNameProperty = IsValidSystemPrinterNamePropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsValidBellRawPropertyKey = RegisterReadOnly<bool>(o => o.IsValidBellRaw, false);
        public static readonly DependencyProperty IsValidBellRawProperty = IsValidBellRawPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsValidPulseRawPropertyKey = RegisterReadOnly<bool>(o => o.IsValidPulseRaw, false);
        public static readonly DependencyProperty IsValidPulseRawProperty = IsValidPulseRawPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsValidCharsetRawPropertyKey = RegisterReadOnly<bool>(o => o.IsValidCharsetRaw, false);
        public static readonly DependencyProperty IsValidCharsetRawProperty = IsValidCharsetRawPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly<bool>(o => o.IsValidInput, false);
        public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

        public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
        public bool Autorun { get => (bool)GetValue(AutorunProperty); set => SetValue(AutorunProperty, value); }
        public PrinterSettingsType SettingsType { get => (PrinterSettingsType)GetValue(SettingsTypeProperty); set => SetValue(SettingsTypeProperty, value); }
        public PrinterType PortType { get => (PrinterType)GetValue(PortTypeProperty); set => SetValue(PortTypeProperty, value); }
        public int LegacyPortNumber { get => (int)GetValue(LegacyPortNumberProperty); set => SetValue(LegacyPortNumberProperty, value); }
        public int LegacyBaudRate { get => (int)GetValue(LegacyBaudRateProperty); set => SetValue(LegacyBaudRateProperty, value); }
        public SerialPortFlowControl LegacyFlowControl { get => (SerialPortFlowControl)GetValue(LegacyFlowControlProperty); set => SetValue(LegacyFlowControlProperty, value); }
        public string ProductId { get => (string)GetValue(ProductIdProperty); set => SetValue(ProductIdProperty, value); }
        public int WaitPriorSend { get => (int)GetValue(WaitPriorSendProperty); set => SetValue(WaitPriorSendProperty, value); }
        public int WaitWhileSend { get => (int)GetValue(WaitWhileSendProperty); set => SetValue(WaitWhileSendProperty, value); }
        public int EmptyLines { get => (int)GetValue(EmptyLinesProperty); set => SetValue(EmptyLinesProperty, value); }
        public int LinesCount { get => (int)GetValue(LinesCountProperty); set => SetValue(LinesCountProperty, value); }
        public string NetworkAddress { get => (string)GetValue(NetworkAddressProperty); set => SetValue(NetworkAddressProperty, value); }
        public int NetworkPortNumber { get => (int)GetValue(NetworkPortNumberProperty); set => SetValue(NetworkPortNumberProperty, value); }
        public string SystemPrinterName { get => (string)GetValue(SystemPrinterNameProperty); set => SetValue(SystemPrinterNameProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public int FontSize { get => (int)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public bool FontBold { get => (bool)GetValue(FontBoldProperty); set => SetValue(FontBoldProperty, value); }
        public int PageWidth { get => (int)GetValue(PageWidthProperty); set => SetValue(PageWidthProperty, value); }
        public int PageHeight { get => (int)GetValue(PageHeightProperty); set => SetValue(PageHeightProperty, value); }
        public int PageWidthInMm { get => (int)GetValue(PageWidthInMmProperty); set => SetValue(PageWidthInMmProperty, value); }
        public int PageHeightInMm { get => (int)GetValue(PageHeightInMmProperty); set => SetValue(PageHeightInMmProperty, value); }
        public bool AutoWidth { get => (bool)GetValue(AutoWidthProperty); set => SetValue(AutoWidthProperty, value); }
        public bool AutoHeight { get => (bool)GetValue(AutoHeightProperty); set => SetValue(AutoHeightProperty, value); }
        public int MarginLeft { get => (int)GetValue(MarginLeftProperty); set => SetValue(MarginLeftProperty, value); }
        public int MarginRight { get => (int)GetValue(MarginRightProperty); set => SetValue(MarginRightProperty, value); }
        public int MarginTop { get => (int)GetValue(MarginTopProperty); set => SetValue(MarginTopProperty, value); }
        public int MarginBottom { get => (int)GetValue(MarginBottomProperty); set => SetValue(MarginBottomProperty, value); }
        public int Dpi { get => (int)GetValue(DpiProperty); set => SetValue(DpiProperty, value); }
        public PrintOrientation PrintOrientation { get => (PrintOrientation)GetValue(PrintOrientationProperty); set => SetValue(PrintOrientationProperty, value); }
        public bool SpoolerEnabled { get => (bool)GetValue(SpoolerEnabledProperty); set => SetValue(SpoolerEnabledProperty, value); }
        public int SpoolerPingInterval { get => (int)GetValue(SpoolerPingIntervalProperty); set => SetValue(SpoolerPingIntervalProperty, value); }
        public int SpoolerTaskExpiryDuration { get => (int)GetValue(SpoolerTaskExpiryDurationProperty); set => SetValue(SpoolerTaskExpiryDurationProperty, value); }
        public bool EnableVerbosePrintingLog { get => (bool)GetValue(EnableVerbosePrintingLogProperty); set => SetValue(EnableVerbosePrintingLogProperty, value); }
        public int MaxBufferSize { get => (int)GetValue(MaxBufferSizeProperty); set => SetValue(MaxBufferSizeProperty, value); }
        public bool BufferControlEnabled { get => (bool)GetValue(BufferControlEnabledProperty); set => SetValue(BufferControlEnabledProperty, value); }
        public string PrintTextRaw { get => (string)GetValue(PrintTextRawProperty); set => SetValue(PrintTextRawProperty, value); }
        public string BarcodeRaw { get => (string)GetValue(BarcodeRawProperty); set => SetValue(BarcodeRawProperty, value); }
        public string QrCodeRaw { get => (string)GetValue(QrCodeRawProperty); set => SetValue(QrCodeRawProperty, value); }
        public string LogoRaw { get => (string)GetValue(LogoRawProperty); set => SetValue(LogoRawProperty, value); }
        public string BellRaw { get => (string)GetValue(BellRawProperty); set => SetValue(BellRawProperty, value); }
        public string PulseRaw { get => (string)GetValue(PulseRawProperty); set => SetValue(PulseRawProperty, value); }
        public string PrintTextDisplayText { get => (string)GetValue(PrintTextDisplayTextProperty); set => SetValue(PrintTextDisplayTextProperty, value); }
        public string BarcodeDisplayText { get => (string)GetValue(BarcodeDisplayTextProperty); set => SetValue(BarcodeDisplayTextProperty, value); }
        public string QrCodeDisplayText { get => (string)GetValue(QrCodeDisplayTextProperty); set => SetValue(QrCodeDisplayTextProperty, value); }
        public string LogoDisplayText { get => (string)GetValue(LogoDisplayTextProperty); set => SetValue(LogoDisplayTextProperty, value); }
        public string BellDisplayText { get => (string)GetValue(BellDisplayTextProperty); set => SetValue(BellDisplayTextProperty, value); }
        public string PulseDisplayText { get => (string)GetValue(PulseDisplayTextProperty); set => SetValue(PulseDisplayTextProperty, value); }
        public ObservableCollection<ICodePageListInfo> CodePageMapping { get => (ObservableCollection<ICodePageListInfo>)GetValue(CodePageMappingProperty); set => SetValue(CodePageMappingProperty, value); }
        public bool PageAndLayoutSettingsMenuVisible { get => (bool)GetValue(PageAndLayoutSettingsMenuVisibleProperty); set => SetValue(PageAndLayoutSettingsMenuVisibleProperty, value); }
        public bool FontSettingsMenuVisible { get => (bool)GetValue(FontSettingsMenuVisibleProperty); set => SetValue(FontSettingsMenuVisibleProperty, value); }
        public bool CodePageSettingsMenuVisible { get => (bool)GetValue(CodePageSettingsMenuVisibleProperty); set => SetValue(CodePageSettingsMenuVisibleProperty, value); }
        public bool CommandSettingsMenuVisible { get => (bool)GetValue(CommandSettingsMenuVisibleProperty); set => SetValue(CommandSettingsMenuVisibleProperty, value); }
        public bool AdvancedSettingsMenuVisible { get => (bool)GetValue(AdvancedSettingsMenuVisibleProperty); set => SetValue(AdvancedSettingsMenuVisibleProperty, value); }
        public bool PortTypeVisible { get => (bool)GetValue(PortTypeVisibleProperty); set => SetValue(PortTypeVisibleProperty, value); }
        public bool NetworkAddressVisible { get => (bool)GetValue(NetworkAddressVisibleProperty); set => SetValue(NetworkAddressVisibleProperty, value); }
        public bool NetworkPortNumberVisible { get => (bool)GetValue(NetworkPortNumberVisibleProperty); set => SetValue(NetworkPortNumberVisibleProperty, value); }
        public bool LegacyPortNumberVisible { get => (bool)GetValue(LegacyPortNumberVisibleProperty); set => SetValue(LegacyPortNumberVisibleProperty, value); }
        public bool LegacyBaudRateVisible { get => (bool)GetValue(LegacyBaudRateVisibleProperty); set => SetValue(LegacyBaudRateVisibleProperty, value); }
        public bool LegacyFlowControlVisible { get => (bool)GetValue(LegacyFlowControlVisibleProperty); set => SetValue(LegacyFlowControlVisibleProperty, value); }
        public bool SystemPrinterNameVisible { get => (bool)GetValue(SystemPrinterNameVisibleProperty); set => SetValue(SystemPrinterNameVisibleProperty, value); }
        public bool ProductIdVisible { get => (bool)GetValue(ProductIdVisibleProperty); set => SetValue(ProductIdVisibleProperty, value); }
        public bool FontStyleVisible { get => (bool)GetValue(FontStyleVisibleProperty); set => SetValue(FontStyleVisibleProperty, value); }
        public bool FontSizeVisible { get => (bool)GetValue(FontSizeVisibleProperty); set => SetValue(FontSizeVisibleProperty, value); }
        public bool LinesCountVisible { get => (bool)GetValue(LinesCountVisibleProperty); set => SetValue(LinesCountVisibleProperty, value); }
        public bool EmptyLinesVisible { get => (bool)GetValue(EmptyLinesVisibleProperty); set => SetValue(EmptyLinesVisibleProperty, value); }
        public bool PageWidthVisible { get => (bool)GetValue(PageWidthVisibleProperty); set => SetValue(PageWidthVisibleProperty, value); }
        public bool PageHeightVisible { get => (bool)GetValue(PageHeightVisibleProperty); set => SetValue(PageHeightVisibleProperty, value); }
        public bool PageWidthInMmVisible { get => (bool)GetValue(PageWidthInMmVisibleProperty); set => SetValue(PageWidthInMmVisibleProperty, value); }
        public bool PageHeightInMmVisible { get => (bool)GetValue(PageHeightInMmVisibleProperty); set => SetValue(PageHeightInMmVisibleProperty, value); }
        public bool ButtonPageWidthEnabled { get => (bool)GetValue(ButtonPageWidthEnabledProperty); set => SetValue(ButtonPageWidthEnabledProperty, value); }
        public bool ButtonPageHeightEnabled { get => (bool)GetValue(ButtonPageHeightEnabledProperty); set => SetValue(ButtonPageHeightEnabledProperty, value); }
        public bool AutoWidthVisible { get => (bool)GetValue(AutoWidthVisibleProperty); set => SetValue(AutoWidthVisibleProperty, value); }
        public bool AutoHeightVisible { get => (bool)GetValue(AutoHeightVisibleProperty); set => SetValue(AutoHeightVisibleProperty, value); }
        public bool MarginHorizontalVisible { get => (bool)GetValue(MarginHorizontalVisibleProperty); set => SetValue(MarginHorizontalVisibleProperty, value); }
        public bool MarginVerticalVisible { get => (bool)GetValue(MarginVerticalVisibleProperty); set => SetValue(MarginVerticalVisibleProperty, value); }
        public bool DpiVisible { get => (bool)GetValue(DpiVisibleProperty); set => SetValue(DpiVisibleProperty, value); }
        public bool SpoolerControlsVisible { get => (bool)GetValue(SpoolerControlsVisibleProperty); set => SetValue(SpoolerControlsVisibleProperty, value); }
        public bool SpoolerControlsEnabled { get => (bool)GetValue(SpoolerControlsEnabledProperty); set => SetValue(SpoolerControlsEnabledProperty, value); }
        public bool PrintTextVisible { get => (bool)GetValue(PrintTextVisibleProperty); set => SetValue(PrintTextVisibleProperty, value); }
        public bool BarcodeVisible { get => (bool)GetValue(BarcodeVisibleProperty); set => SetValue(BarcodeVisibleProperty, value); }
        public bool QrCodeVisible { get => (bool)GetValue(QrCodeVisibleProperty); set => SetValue(QrCodeVisibleProperty, value); }
        public bool LogoVisible { get => (bool)GetValue(LogoVisibleProperty); set => SetValue(LogoVisibleProperty, value); }
        public bool BellVisible { get => (bool)GetValue(BellVisibleProperty); set => SetValue(BellVisibleProperty, value); }
        public bool BellRawEnabled { get => (bool)GetValue(BellRawEnabledProperty); set => SetValue(BellRawEnabledProperty, value); }
        public bool PulseVisible { get => (bool)GetValue(PulseVisibleProperty); set => SetValue(PulseVisibleProperty, value); }
        public bool PulseRawEnabled { get => (bool)GetValue(PulseRawEnabledProperty); set => SetValue(PulseRawEnabledProperty, value); }
        public bool PrintOrientationVisible { get => (bool)GetValue(PrintOrientationVisibleProperty); set => SetValue(PrintOrientationVisibleProperty, value); }
        public bool RemoveButtonVisible { get => (bool)GetValue(RemoveButtonVisibleProperty); set => SetValue(RemoveButtonVisibleProperty, value); }
        public bool ChangeModelVisible { get => (bool)GetValue(ChangeModelVisibleProperty); set => SetValue(ChangeModelVisibleProperty, value); }
        public bool MaxBufferSizeVisible { get => (bool)GetValue(MaxBufferSizeVisibleProperty); set => SetValue(MaxBufferSizeVisibleProperty, value); }
        public bool IsValidName => (bool)GetValue(IsValidNameProperty);
        public bool IsValidNetworkAddress => (bool)GetValue(IsValidNetworkAddressProperty);
        public bool IsValidSystemPrinterName => (bool)GetValue(IsValidSystemPrinterNameProperty);
        public bool IsValidBellRaw => (bool)GetValue(IsValidBellRawProperty);
        public bool IsValidPulseRaw => (bool)GetValue(IsValidPulseRawProperty);
        public bool IsValidCharsetRaw => (bool)GetValue(IsValidCharsetRawProperty);
        public bool IsValidInput => (bool)GetValue(IsValidInputProperty);

        #endregion

        /// <summary>
        /// Name: not blank, at most 100 characters, as the other device editors; a shown network
        /// address: four dot-separated groups of digits, as the register editor's host; a shown
        /// system printer name: not blank; a bell or pulse command while editable: empty or hex, as
        /// the code page commands.
        /// </summary>
        private static readonly DependenciesTracker<PrinterEditModel> Tracker = new DependenciesTracker<PrinterEditModel>()
            .AddDependency(IsValidNamePropertyKey, c => !c.Name.IsNullOrWhiteSpace() && c.Name.NullSafeLength() <= 100, NameProperty)
            .AddDependency(IsValidNetworkAddressPropertyKey, c => !c.NetworkAddressVisible
                || !c.NetworkAddress.IsNullOrWhiteSpace() && Regex.IsMatch(c.NetworkAddress, @"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}$"),
                NetworkAddressProperty, NetworkAddressVisibleProperty)
            .AddDependency(IsValidSystemPrinterNamePropertyKey, c => !c.SystemPrinterNameVisible || !c.SystemPrinterName.IsNullOrWhiteSpace(),
                SystemPrinterNameProperty, SystemPrinterNameVisibleProperty)
            .AddDependency(IsValidBellRawPropertyKey, c => !c.BellRawEnabled || IsHexOrEmpty(c.BellRaw), BellRawProperty, BellRawEnabledProperty)
            .AddDependency(IsValidPulseRawPropertyKey, c => !c.PulseRawEnabled || IsHexOrEmpty(c.PulseRaw), PulseRawProperty, PulseRawEnabledProperty)
            .AddDependency(IsValidInputPropertyKey, c => c.IsValidName && c.IsValidNetworkAddress && c.IsValidSystemPrinterName
                && c.IsValidBellRaw && c.IsValidPulseRaw && c.IsValidCharsetRaw,
                IsValidNameProperty, IsValidNetworkAddressProperty, IsValidSystemPrinterNameProperty, IsValidBellRawProperty,
                IsValidPulseRawProperty, IsValidCharsetRawProperty);

        private static bool IsHexOrEmpty(string command) => string.IsNullOrEmpty(command) || HexStringHelper.TryConvertHexStringToByteArray(command, out _);

        /// <summary>
        /// Copies the edits to Device; it does not check IsValidInput itself. A page size the form
        /// does not show keeps its stored value (null stays null); the port number is the network
        /// one for TCP, else the legacy one.
        /// </summary>
        public void Save()
        {
            Device.NameLocal = Name;
            Device.Settings.Autorun = Autorun;
            if (Device.Driver is CheckwayDriver checkway)
                checkway.ProductId = CheckwayProduct.VALUES.FirstOrDefault(product => product._Value == ProductId) ?? checkway.ProductId;
            if (!(Device.Settings is PortWriterDriverSettings s))
            {
                ((OPOSPrinterDriverSettings)Device.Settings).PrinterName = SystemPrinterName;
                return;
            }

            s.PortType = PortTypeNames[(int)PortType];
            s.PortNumber = PortType == PrinterType.Tcpip ? NetworkPortNumber : LegacyPortNumber;
            s.BaudRate = LegacyBaudRate;
            s.FlowControl = LegacyFlowControl;
            s.Addr = NetworkAddress;
            s.PrinterName = SystemPrinterName;
            s.WaitPriorSend = WaitPriorSend;
            s.WaitWhileSend = WaitWhileSend;
            s.FontFamily = FontFamily;
            s.FontSize = FontSize;
            s.FontBold = FontBold;
            s.SpoolerEnabled = SpoolerEnabled;
            s.SpoolerPingInterval = SpoolerPingInterval;
            s.SpoolerTaskExpiryDuration = SpoolerTaskExpiryDuration;
            s.EnableVerbosePrintingLog = EnableVerbosePrintingLog;
            s.PageSettings = new PrinterPageSettings
            {
                PrintableWidth = PageWidthVisible ? PageWidth : storedPage.PrintableWidth,
                PrintableHeight = PageHeightVisible ? PageHeight : storedPage.PrintableHeight,
                PrintableWidthInMm = PageWidthInMmVisible ? PageWidthInMm : storedPage.PrintableWidthInMm,
                PrintableHeightInMm = PageHeightInMmVisible ? PageHeightInMm : storedPage.PrintableHeightInMm,
                AutoWidth = AutoWidth,
                AutoHeight = AutoHeight,
                LinesOnPage = LinesCountVisible ? LinesCount : storedPage.LinesOnPage,
                MarginTopInLines = EmptyLinesVisible ? EmptyLines : storedPage.MarginTopInLines,
                Dpi = DpiVisible ? Dpi : storedPage.Dpi,
                MarginLeft = MarginLeft,
                MarginRight = MarginRight,
                MarginTop = MarginTop,
                MarginBottom = MarginBottom,
                PrintOrientation = PrintOrientation,
            };
            s.PrinterBufferSettings = new PrinterBufferSettings(BufferControlEnabled, MaxBufferSize);
            s.RawCommandSettings = new PrinterRawCommandSettings(PrintTextRaw, BarcodeRaw, QrCodeRaw, LogoRaw, BellRaw, PulseRaw,
                CodePageMapping.Select(item => new CodePageCommandMapping(item.CodePage, item.CharsetCommand)).ToList());
        }

        /// <summary>
        /// The callback gives, for the system printer's name, whether it answered, then its
        /// printable width, width in mm, height and height in mm (PrinterInfo's order).
        /// </summary>
        public void UpdatePrinterPageProperties(bool requestUpdateWidth, bool requestUpdateHeight,
            Func<string, (bool, int, int, int, int)> onGetPrinterPageProperties)
        {
            var (success, width, widthInMm, height, heightInMm) = onGetPrinterPageProperties(SystemPrinterName);
            if (!success)
                return;
            if (requestUpdateWidth)
            {
                PageWidth = width;
                PageWidthInMm = widthInMm;
            }
            if (requestUpdateHeight)
            {
                PageHeight = height;
                PageHeightInMm = heightInMm;
            }
        }

        /// <summary>
        /// A dimension taken from the printer (AutoWidth, AutoHeight) is not typed in.
        /// </summary>
        public void UpdatePrinterPageControls(bool updateWidthControlsState, bool updateHeightControlsState)
        {
            if (updateWidthControlsState)
                ButtonPageWidthEnabled = !AutoWidth;
            if (updateHeightControlsState)
                ButtonPageHeightEnabled = !AutoHeight;
        }

        /// <summary>
        /// An edit of a code page entry rechecks the charset commands.
        /// </summary>
        public void CodePageListItemChanged(object sender, PropertyChangedEventArgs args)
        {
            SetValue(IsValidCharsetRawPropertyKey, CodePageMapping.All(item => item.IsCharsetCommandValid));
        }

        private void UpdatePortControls()
        {
            LegacyPortNumberVisible = isPortWriter && (PortType == PrinterType.Lpt || PortType == PrinterType.Com);
            LegacyBaudRateVisible = LegacyFlowControlVisible = isPortWriter && PortType == PrinterType.Com;
            NetworkAddressVisible = NetworkPortNumberVisible = isPortWriter && PortType == PrinterType.Tcpip;
            SystemPrinterNameVisible = PortType == PrinterType.Windows;
            FontSettingsMenuVisible = FontStyleVisible = FontSizeVisible = isPortWriter && PortType == PrinterType.Windows;
            // Only the system printer reports its page size.
            AutoWidthVisible = PageWidthVisible && PortType == PrinterType.Windows;
            AutoHeightVisible = PageHeightVisible && PortType == PrinterType.Windows;
            CodePageSettingsMenuVisible = isPortWriter && PortType != PrinterType.Windows;
        }

        /// <summary>
        /// Each command shows the name of the driver's command it matches, else the custom value's;
        /// bell and pulse are typed in (hex) only as custom values.
        /// </summary>
        private void UpdateRawCommands()
        {
            string Caption(IReadOnlyList<PrinterRawCommandOption> options, string raw) =>
                PrinterDriver.GetRawCommandOrDefault(options?.ToList(), raw, true).Caption;
            PrintTextDisplayText = Caption(rawCommands?.Text, PrintTextRaw);
            BarcodeDisplayText = Caption(rawCommands?.Barcode, BarcodeRaw);
            QrCodeDisplayText = Caption(rawCommands?.QrCode, QrCodeRaw);
            LogoDisplayText = Caption(rawCommands?.Logo, LogoRaw);
            BellDisplayText = Caption(rawCommands?.Bell, BellRaw);
            PulseDisplayText = Caption(rawCommands?.Pulse, PulseRaw);
            BellRawEnabled = PrinterDriver.GetRawCommandOrDefault(rawCommands?.Bell?.ToList(), BellRaw, true).IsCustom;
            PulseRawEnabled = PrinterDriver.GetRawCommandOrDefault(rawCommands?.Pulse?.ToList(), PulseRaw, true).IsCustom;
        }
    }
}

/*
 * Editor contract for a printer device, plus IPrintingDeviceHolder and the PrinterType and
 * PrinterSettingsType enums. IPrinterEditModel groups connection, page, font, code page, command
 * and spooler settings, each with settable Visible or Enabled flags, read-only validity flags, and
 * a Save with no result. Page sizing runs through UpdatePrinterPageProperties, which gets its
 * values from a callback the caller supplies, and through UpdatePrinterPageControls. Code page
 * rows live in an observable collection, and their property changes can be routed to
 * CodePageListItemChanged.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Brarovo.CashServer.Services.Data.Hardware;
    using Data = Brarovo.Data;

    public interface IPrinterEditModel : IDeviceItemModel, IDisposable
    {
        string Name { get; set; }

        /// <summary>
        /// Read-only, unlike the settable Visible and Enabled flags below.
        /// </summary>
        bool ToggleTypeEnabled { get; }

        bool Autorun { get; set; }

        PrinterSettingsType SettingsType { get; set; }

        PrinterType PortType { get; set; }

        Data.AgentDevice Device { get; set; }

        int LegacyPortNumber { get; set; }

        int LegacyBaudRate { get; set; }

        Data.SerialPortFlowControl LegacyFlowControl { get; set; }

        string ProductId { get; set; }

        int WaitPriorSend { get; set; }

        int WaitWhileSend { get; set; }

        int EmptyLines { get; set; }

        int LinesCount { get; set; }

        string NetworkAddress { get; set; }

        int NetworkPortNumber { get; set; }

        string SystemPrinterName { get; set; }

        string FontFamily { get; set; }

        int FontSize { get; set; }

        bool FontBold { get; set; }

        int PageWidth { get; set; }

        int PageHeight { get; set; }

        /// <summary>
        /// Page size appears twice, as PageWidth and PageHeight and as the InMm pair, each pair
        /// with its own Visible flags; the interface does not link the two pairs.
        /// </summary>
        int PageWidthInMm { get; set; }

        int PageHeightInMm { get; set; }

        bool AutoWidth { get; set; }

        bool AutoHeight { get; set; }

        int MarginLeft { get; set; }

        int MarginRight { get; set; }

        int MarginTop { get; set; }

        int MarginBottom { get; set; }

        int Dpi { get; set; }

        Data.PrintOrientation PrintOrientation { get; set; }

        /// <summary>
        /// The spooler has one on/off switch and two int settings, governed together by
        /// SpoolerControlsVisible and SpoolerControlsEnabled.
        /// </summary>
        bool SpoolerEnabled { get; set; }

        int SpoolerPingInterval { get; set; }

        int SpoolerTaskExpiryDuration { get; set; }

        bool EnableVerbosePrintingLog { get; set; }

        int MaxBufferSize { get; set; }

        bool BufferControlEnabled { get; set; }

        /// <summary>
        /// Each of the six commands (PrintText, Barcode, QrCode, Logo, Bell and Pulse) has a Raw
        /// string, a DisplayText string and a Visible flag; only Bell and Pulse add a RawEnabled
        /// flag and an IsValid Raw check.
        /// </summary>
        string PrintTextRaw { get; set; }

        string BarcodeRaw { get; set; }

        string QrCodeRaw { get; set; }

        string LogoRaw { get; set; }

        string BellRaw { get; set; }

        string PulseRaw { get; set; }

        string PrintTextDisplayText { get; set; }

        string BarcodeDisplayText { get; set; }

        string QrCodeDisplayText { get; set; }

        string LogoDisplayText { get; set; }

        string BellDisplayText { get; set; }

        string PulseDisplayText { get; set; }

        ObservableCollection<ICodePageListInfo> CodePageMapping { get; set; }

        /// <summary>
        /// Five menu flags cover the six PrinterSettingsType sections; Connection has no menu flag
        /// of its own.
        /// </summary>
        bool PageAndLayoutSettingsMenuVisible { get; set; }

        bool FontSettingsMenuVisible { get; set; }

        bool CodePageSettingsMenuVisible { get; set; }

        bool CommandSettingsMenuVisible { get; set; }

        bool AdvancedSettingsMenuVisible { get; set; }

        bool PortTypeVisible { get; set; }

        bool NetworkAddressVisible { get; set; }

        bool NetworkPortNumberVisible { get; set; }

        bool LegacyPortNumberVisible { get; set; }

        bool LegacyBaudRateVisible { get; set; }

        bool LegacyFlowControlVisible { get; set; }

        bool SystemPrinterNameVisible { get; set; }

        bool ProductIdVisible { get; set; }

        bool FontStyleVisible { get; set; }

        bool FontSizeVisible { get; set; }

        bool LinesCountVisible { get; set; }

        bool EmptyLinesVisible { get; set; }

        bool PageWidthVisible { get; set; }

        bool PageHeightVisible { get; set; }

        bool PageWidthInMmVisible { get; set; }

        bool PageHeightInMmVisible { get; set; }

        bool ButtonPageWidthEnabled { get; set; }

        bool ButtonPageHeightEnabled { get; set; }

        bool AutoWidthVisible { get; set; }

        bool AutoHeightVisible { get; set; }

        bool MarginHorizontalVisible { get; set; }

        bool MarginVerticalVisible { get; set; }

        bool DpiVisible { get; set; }

        bool SpoolerControlsVisible { get; set; }

        bool SpoolerControlsEnabled { get; set; }

        bool PrintTextVisible { get; set; }

        bool BarcodeVisible { get; set; }

        bool QrCodeVisible { get; set; }

        bool LogoVisible { get; set; }

        bool BellVisible { get; set; }

        bool BellRawEnabled { get; set; }

        bool PulseVisible { get; set; }

        bool PulseRawEnabled { get; set; }

        bool PrintOrientationVisible { get; set; }

        bool RemoveButtonVisible { get; set; }

        bool ChangeModelVisible { get; set; }

        bool MaxBufferSizeVisible { get; set; }

        /// <summary>
        /// Seven read-only validity flags; IsValidInput stands beside the six specific checks, and
        /// their relation is left to the implementation.
        /// </summary>
        bool IsValidName { get; }

        bool IsValidNetworkAddress { get; }

        bool IsValidSystemPrinterName { get; }

        bool IsValidBellRaw { get; }

        bool IsValidPulseRaw { get; }

        bool IsValidCharsetRaw { get; }

        bool IsValidInput { get; }

        void Save();

        /// <summary>
        /// The model passes the callback a string and gets back a bool and four ints; the tuple
        /// elements are unnamed, so their order is a contract between the implementation and the
        /// caller that supplies the callback.
        /// </summary>
        void UpdatePrinterPageProperties(
            bool requestUpdateWidth,
            bool requestUpdateHeight,
            Func<string, (bool, int, int, int, int)> onGetPrinterPageProperties);

        void UpdatePrinterPageControls(
            bool updateWidthControlsState,
            bool updateHeightControlsState);

        /// <summary>
        /// Its parameters match PropertyChangedEventHandler, so it can be attached as a handler to
        /// a PropertyChanged event.
        /// </summary>
        void CodePageListItemChanged(
            object sender,
            PropertyChangedEventArgs args);
    }

    /// <summary>
    /// Pairs a name with an IPrintingDevice; IVirtualCashRegisterEditModel.Printer has this type.
    /// </summary>
    public interface IPrintingDeviceHolder
    {
        string Name { get; set; }

        Brarovo.CashServer.Services.Data.IPrintingDevice Device { get; set; }
    }

    /// <summary>
    /// Lpt is the default value 0; IPrinterEditModel holds this type in a property named PortType.
    /// </summary>
    public enum PrinterType
    {
        Lpt,

        Com,

        Tcpip,

        Windows
    }

    /// <summary>
    /// Six members; Connection is the default value 0.
    /// </summary>
    public enum PrinterSettingsType
    {
        Connection,

        Page,

        CodePage,

        Font,

        Commands,

        Advanced
    }
}

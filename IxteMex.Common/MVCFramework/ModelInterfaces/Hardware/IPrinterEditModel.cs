/*
 * Declares the full editing contract for a printer device. It groups connection settings (port
 * type, port number, baud rate, flow control, address, printer name, product id), send timing,
 * line counts, font and label geometry, spooler options and raw command strings, plus settable
 * Visible and Enabled flags through which the implementation shows or hides each field group.
 * IsValidName, IsValidAddress and IsValidInput expose validation, and Save commits the edits.
 */
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface IPrinterEditModel : IDeviceItemModel
	{
		string Name { get; set; }

		/// <summary>
		/// This flag is get-only, unlike the settable Visible and Enabled flags further down, so
		/// only the implementation sets it.
		/// </summary>
		bool ToggleTypeEnabled { get; }

		bool Autorun { get; set; }

		PrinterType PortType { get; set; }

		AgentDevice Device { get; set; }

		int PortNumber { get; set; }

		int BaudRate { get; set; }

		SerialPortFlowControl FlowControl { get; set; }

		string ProductId { get; set; }

		int WaitPriorSend { get; set; }

		int WaitWhileSend { get; set; }

		int EmptyLines { get; set; }
		int LinesCount { get; set; }

		int PulsePort { get; set; }

		string Address { get; set; }

		string PrinterName { get; set; }

		string FontFamily { get; set; }

		int FontSize { get; set; }

		bool FontBold { get; set; }

		int LabelHeight { get; set; }

		int LabelWidth { get; set; }

		int MarginHorizontal { get; set; }

		int MarginVertical { get; set; }

		int Dpi { get; set; }

		/// <summary> Формат для хранения строковых значений передаваемых принтеру. Например GB2312. </summary>
		string CodePage { get; set; }

		/// <summary> Авто задание ширины чека. </summary>
		bool AutoWidth { get; set; }

		bool SpoolerEnabled { get; set; }

		int SpoolerPingInterval { get; set; }

		int SpoolerTaskExpiryDuration { get; set; }

		string PrintTextCommand { get; set; }

		string BarcodeCommand { get; set; }

		string QrCodeCommand { get; set; }

		string LogoCommand { get; set; }

		/// <summary>
		/// The flags from here on mostly pair with a value property above. FontSettingsVisible
		/// covers all three font properties, and ZebraSetupInfoVisible has no value property of its
		/// own.
		/// </summary>
		bool AddressVisible { get; set; }

		bool BaudVisible { get; set; }

		bool FlowControlVisible { get; set; }

		bool PortTypeVisible { get; set; }

		bool PortNumberVisible { get; set; }

		bool PrinterNameVisible { get; set; }

		bool PulsePortVisible { get; set; }

		bool ProductIdVisible { get; set; }

		bool FontSettingsVisible { get; set; }

		bool LinesCountVisible { get; set; }

		bool EmptyLinesVisible { get; set; }

		bool LabelWidthVisible { get; set; }

		bool MarginHorizontalVisible { get; set; }

		bool MarginVerticalVisible { get; set; }

		bool DpiVisible { get; set; }

		bool LabelHeightVisible { get; set; }

		bool ZebraSetupInfoVisible { get; set; }

		bool AutoWidthEnabled { get; set; }

		bool SpoolerControlsVisible { get; set; }

		bool SpoolerControlsEnabled { get; set; }

		bool TextCommandVisible { get; set; }

		bool BarcodeCommandVisible { get; set; }

		bool QrCodeCommandVisible { get; set; }

		bool LogoCommandVisible { get; set; }

		bool RemoveButtonVisible { get; set; }

		bool ChangeModelVisible { get; set; }

		bool IsValidName { get; }

		bool IsValidAddress { get; }

		bool IsValidInput { get; }

		void Save();
	}
}

/*
 * Carries settings for an EscPos printer driver. Port, speed, flow control, address, printer name
 * and wait times go straight to the base settings class. This class adds a pulse port number and
 * five command strings for pulse, text, logo, QR code and barcode output, each a plain field
 * behind a get/set property. The strings start as empty strings, not null.
 */
using System;
using System.Data.Linq.Mapping;
using System.Xml.Serialization;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.Data
{
	[DataClass("EscPosPrinterDriverSettings")]
	public class EscPosPrinterDriverSettings : PortWriterDriverSettings
	{
		/// <summary>
		/// This constructor passes nothing to the base class, so only the field initializers here
		/// run: the command strings are empty and the pulse port is zero.
		/// </summary>
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only."), UsedImplicitly]
		public EscPosPrinterDriverSettings() { }

		public EscPosPrinterDriverSettings(string javaDevice, string portType, int portNumber, int baudRate, SerialPortFlowControl flowControl, string addr, string printerName, int waitPriorSend, int waitWhileSend)
			: base(javaDevice, portType, portNumber, baudRate, flowControl, addr, printerName, waitPriorSend, waitWhileSend)
		{ }

		[HasDefaultValue]
		private int pulsePort;

		public int PulsePort
		{
			get { return pulsePort; }
			set { pulsePort = value; }
		}

		[HasDefaultValue]
		private String pulseCommand = "";
		
		public String PulseCommand
		{
			get { return pulseCommand; }
			set { pulseCommand = value; }
		}

		[HasDefaultValue]
		private String printTextCommand = "";

		public String PrintTextCommand
		{
			get { return printTextCommand; }
			set { printTextCommand = value; }
		}

		[HasDefaultValue]
		private String logoCommand = "";

		public String LogoCommand
		{
			get { return logoCommand; }
			set { logoCommand = value; }
		}

		[HasDefaultValue]
		private String qrCodeCommand = "";

		public String QrCodeCommand
		{
			get { return qrCodeCommand; }
			set { qrCodeCommand = value; }
		}

		[HasDefaultValue]
		private String barcodeCommand = "";

		public String BarcodeCommand
		{
			get { return barcodeCommand; }
			set { barcodeCommand = value; }
		}
	}
}

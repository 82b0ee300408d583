/*
 * Declares the editing contract for a scales device. It covers COM or TCP/IP connection settings
 * (port number, baud rate, address, TCP and UDP ports, password), timing, description width, price
 * format, the owning terminal and the chosen driver. DriversMap and PriceFormatMap hold the lists
 * beside ScaleDriver and PriceFormat, and each numeric or address field has its own IsValid flag
 * next to the overall IsValidInput.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface IScalesEditModel : IDisposable, IDeviceItemModel
	{
		string Name { get; set; }

		bool ToggleTypeEnabled { get; }

		bool Autorun { get; set; }

		ScalesType PortType { get; set; }

		ScaleDevice Device { get; set; }

		string ScaleName { get; set; }

		int PortNumber { get; set; }

		int TimeStable { get; set; }

		int DescriptionWidth { get; set; }

		int PortTimeout { get; set; }

		string PriceFormat { get; set; }
		string Address { get; set; }
		int RemoteTcpPort { get; set; }
		int LocalUdpPort { get; set; }
		int RemoteUdpPort { get; set; }
		string Password { get; set; }
		int BaudRate { get; set; }

		Terminal Terminal { get; set; }

		/// <summary>
		/// The IScaleItem entries here carry an Index, which is -1 for external scales, and a
		/// SupportsTcp flag.
		/// </summary>
		IList<IScaleItem> DriversMap { get; set; }

		IList<string> PriceFormatMap { get; set; }

		IScaleItem ScaleDriver { get; set; }

		bool RemoveButtonVisible { get; set; }

		bool ChangeModelVisible { get; set; }

		bool AddressVisible { get; set; }

		bool BaudVisible { get; set; }

		bool PortNumberVisible { get; set; }

		bool RemoteTcpVisible { get; set; }

		/// <summary>
		/// RemoteUpdVisible and LocalUpdVisible pair with RemoteUdpPort and LocalUdpPort.
		/// </summary>
		bool RemoteUpdVisible { get; set; }

		bool LocalUpdVisible { get; set; }

		bool TimeStableVisible { get; set; }

		bool DescriptionWidthVisible { get; set; }

		bool PortTimeoutVisible { get; set; }

		bool PasswordVisible { get; set; }

		bool DriverTypeVisible { get; set; }

		bool IsValidName { get; }

		bool IsValidPortNumber { get; }

		bool IsValidLocalUdpPort { get; }

		bool IsValidRemoteUdpPort { get; }

		bool IsValidRemoteTcpPort { get; }

		bool IsValidPortTimeout { get; }

		bool IsValidTimeStable { get; }

		bool IsValidDescriptionWidth { get; }

		bool IsValidAddress { get; }

		bool IsValidInput { get; }

		void Save();
	}
}

/*
 * Lists printer connection kinds: LPT, serial COM, TCP/IP or a Windows printer.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public enum PrinterType
	{
		Lpt,
		Com,
		Tcpip,
		Windows
	}
}

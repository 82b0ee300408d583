/*
 * Lists the two cash register connection kinds: serial COM port or TCP/IP.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	public enum CashRegisterPortType
	{
		Com,
		Tcpip
	}
}

/*
 * Lists the scales connection kinds used by IScalesEditModel.PortType: serial COM port or TCP/IP.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public enum ScalesType
	{
		Com,
		Tcpip
	}
}

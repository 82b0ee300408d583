/*
 * Declares a named, settable holder around a printing device.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface IPrintingDeviceHolder
	{
		string Name { get; set; }

		IPrintingDevice Device { get; set; }
	}
}

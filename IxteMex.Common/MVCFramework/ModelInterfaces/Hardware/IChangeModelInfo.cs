/*
 * Declares a pair of device items, one before and one after a model change.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface IChangeModelInfo
	{
		DeviceItem OldDeviceItem { get; }
		DeviceItem NewDeviceItem { get; }
	}
}

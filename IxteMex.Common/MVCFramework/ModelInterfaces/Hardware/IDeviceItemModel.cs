/*
 * Declares the single DeviceItem property that the device edit model interfaces here inherit.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface IDeviceItemModel
	{
		DeviceItem DeviceItem { get; }
	}
}

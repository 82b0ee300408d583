/*
 * Pairs the device item before and after a model change; both are read-only.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware
{
    public interface IChangeModelInfo
    {
        DeviceItem OldDeviceItem { get; }

        DeviceItem NewDeviceItem { get; }
    }
}

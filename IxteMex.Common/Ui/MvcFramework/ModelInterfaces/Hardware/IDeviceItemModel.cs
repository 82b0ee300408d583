/*
 * Read-only DeviceItem, shared by every device edit interface that extends this one.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware
{
    public interface IDeviceItemModel
    {
        DeviceItem DeviceItem { get; }
    }
}

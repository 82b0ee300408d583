namespace IxteMex.Api.Data.Device.Settings
{
    public class DeviceSetting
    {
    }
}

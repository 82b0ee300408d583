namespace IxteMex.Api.Data.Device
{
    public enum DeviceType
    {
        Camera,
        CardProcessing,
        CashDrawer,
        CashRegister,
        CustomerDisplay,
        PowerDevice,
        Printer,
        Scale,
    }
}

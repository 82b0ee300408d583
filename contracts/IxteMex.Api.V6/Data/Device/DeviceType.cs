namespace IxteMex.Api.Data.Device
{
    /// <summary>
    /// DeviceType as plug-in API V6 names it.
    /// </summary>
    public enum DeviceType
    {
        CashRegister,
        Camera,
        CardProcessing,
        CashDrawer,
        CustomerDisplay,
        PowerDevice,
        Printer,
        Scale
    }
}

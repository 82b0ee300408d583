namespace IxteMex.Api.Data.Device
{
    public enum CardScanDeviceType
    {
        Mandatory,
        Optional,
        Virtual,
        CommonUsing,
        Undefined,
    }
}

namespace IxteMex.Api.Data.Device
{
    public enum ReaderDeviceType
    {
        CommonUsing,
        Mandatory,
        Optional,
        Virtual,
        LocalReaderDevice,
        ExtendedLocalReaderDevice,
        RemoteCashierReaderDevice,
        RemoteReaderDevice,
    }
}

namespace IxteMex.Api.Ipc
{
    public class ReaderDeviceType
    {
    }
}

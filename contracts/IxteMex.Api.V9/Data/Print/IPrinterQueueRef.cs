namespace IxteMex.Api.Data.Print
{
    public interface IPrinterQueueRef
    {
    }
}

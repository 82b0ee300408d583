namespace IxteMex.Api.V4
{
    /// <summary>
    /// The receipt printer a plug-in may print on (the host's PluginPrinter implements it).
    /// </summary>
    public interface IReceiptPrinter
    {
    }
}

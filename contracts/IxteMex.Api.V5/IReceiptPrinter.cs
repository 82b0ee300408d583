namespace IxteMex.Api.V5
{
    /// <summary>
    /// The receipt printer a plug-in may print on (the host's PluginPrinter implements it).
    /// </summary>
    public interface IReceiptPrinter
    {
    }
}

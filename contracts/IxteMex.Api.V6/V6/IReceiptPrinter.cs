namespace IxteMex.Api.V6
{
    /// <summary>
    /// The receipt printer a plug-in may print on (the host's PluginPrinter implements it).
    /// </summary>
    public interface IReceiptPrinter
    {

    }
}

namespace Brarovo.CashServer.Services.Api.Buttons
{
    /// <summary>
    /// A button a plug-in adds to a screen, whatever its kind (plain or toggle) and click arguments.
    /// </summary>
    public interface IPluginButtonBase
    {
    }
}

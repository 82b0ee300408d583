namespace Brarovo.CashServer.Services.Api.Buttons
{
    /// <summary>
    /// A button of the front's controls. Only named by an alias in the front's IModelFactory; no
    /// member is used yet.
    /// </summary>
    public interface IControlButton
    {
    }
}

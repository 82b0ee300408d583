namespace IxteMex.Controllers.Core.Interfaces
{
    /// <summary>
    /// Marks the state of a screen on which the TAPI phone calls can be taken.
    /// </summary>
    public interface ITapiAllowedScreenState : IViewState
    {
    }
}

namespace IxteMex.Controllers.Core.Interfaces
{
    /// <summary>
    /// Marks the state of a screen on which the softphone (PBX) panel is shown.
    /// </summary>
    public interface IPbxAllowedScreenState : IViewState
    {
    }
}

namespace IxteMex.Controllers.Core.Interfaces
{
    /// <summary>
    /// The state of the screen or popup a view manager shows; screens mark what they allow by the
    /// state interfaces it implements.
    /// </summary>
    public interface IViewState
    {
    }
}

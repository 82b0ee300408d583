namespace IxteMex.Api.Data.Screens
{
    /// <summary>
    /// The front screen a plug-in is told about when it changes.
    /// </summary>
    public interface IScreen
    {

    }
}

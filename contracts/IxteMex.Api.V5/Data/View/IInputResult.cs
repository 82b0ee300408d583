namespace IxteMex.Api.V5.Data.View
{
    /// <summary>
    /// What the user entered in an input popup; its class tells the kind.
    /// </summary>
    public interface IInputResult
    {
    }
}

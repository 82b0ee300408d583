namespace IxteMex.Api.Data.View
{
    /// <summary>
    /// What the user entered in an input dialog; its class tells the kind.
    /// </summary>
    public interface IInputDialogResult
    {
    }
}

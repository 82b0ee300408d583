namespace IxteMex.Api.Data.View
{
    /// <summary>
    /// The kind of input a plain input dialog takes.
    /// </summary>
    public enum InputDialogTypes
    {
        CardTrack
    }
}

namespace IxteMex.Api.V5.Data.View
{
    /// <summary>
    /// The kind of input a plain input popup takes.
    /// </summary>
    public enum InputTypes
    {
        CardTrack
    }
}

namespace IxteMex.Api.V4.Data.View
{
    /// <summary>
    /// The kind of input a plain input popup takes.
    /// </summary>
    public enum InputTypes
    {
        CardTrack
    }
}

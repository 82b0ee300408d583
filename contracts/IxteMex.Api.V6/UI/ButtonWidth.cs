namespace IxteMex.Api.UI
{
    /// <summary>
    /// The width of the buttons of a chooser popup.
    /// </summary>
    public enum ButtonWidth
    {
        Single
    }
}

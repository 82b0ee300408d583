namespace IxteMex.Api.V4.Data.View
{
    /// <summary>
    /// Font style.
    /// </summary>
    public enum FontStyle
    {
        Regular,
        Bold,
        Italic,
        Underline,
        Strikeout
    }
}

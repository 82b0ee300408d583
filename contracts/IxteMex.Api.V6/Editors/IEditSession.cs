namespace IxteMex.Api.Editors
{
    /// <summary>
    /// IEditSession of plug-in API V6 (implemented by EditSession).
    /// </summary>
    public interface IEditSession
    {

    }
}

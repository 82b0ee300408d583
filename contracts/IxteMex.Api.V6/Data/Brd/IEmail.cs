namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// IEmail of plug-in API V6 (implemented by Email).
    /// </summary>
    public interface IEmail
    {
        string Value { get; }
        string Comment { get; }
        bool IsMain { get; }
    }
}

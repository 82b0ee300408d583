namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// IEmail of plug-in API V5 (implemented by Email).
    /// </summary>
    public interface IEmail
    {
        string Value { get; }
        string Comment { get; }
        bool IsMain { get; }
    }
}

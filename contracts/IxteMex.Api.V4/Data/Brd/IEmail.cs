namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// Email as plug-in API V4 shows it.
    /// </summary>
    public interface IEmail
    {
        string Value { get; }
        bool IsMain { get; }
    }
}

namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// Phone as plug-in API V4 shows it.
    /// </summary>
    public interface IPhone
    {
        string Value { get; }
        bool IsMain { get; }
    }
}

namespace IxteMex.Api.Data.Brd
{
    /// <summary>
    /// Phone as plug-in API V6 shows it.
    /// </summary>
    public interface IPhone
    {
        string Value { get; }
        bool IsMain { get; }
    }
}

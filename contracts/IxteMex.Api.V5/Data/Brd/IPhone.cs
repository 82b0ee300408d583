namespace IxteMex.Api.V5.Data.Brd
{
    /// <summary>
    /// Phone as plug-in API V5 shows it.
    /// </summary>
    public interface IPhone
    {
        string Value { get; }
        bool IsMain { get; }
    }
}

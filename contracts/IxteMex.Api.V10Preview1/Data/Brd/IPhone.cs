namespace IxteMex.Api.Data.Brd
{
    public interface IPhone
    {
        string Value { get; }
        bool IsMain { get; }
    }
}

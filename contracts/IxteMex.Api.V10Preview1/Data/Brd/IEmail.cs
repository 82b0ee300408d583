namespace IxteMex.Api.Data.Brd
{
    public interface IEmail
    {
        string Value { get; }
        string Comment { get; }
        bool IsMain { get; }
    }
}

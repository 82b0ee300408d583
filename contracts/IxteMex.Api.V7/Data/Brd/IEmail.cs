namespace IxteMex.Api.Data.Brd
{
    public interface IEmail
    {
        string Comment { get; }
        bool IsMain { get; }
        string Value { get; }
    }
}

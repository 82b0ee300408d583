namespace IxteMex.Api.Data.Security
{
    public interface ILegalEntity
    {
    }
}

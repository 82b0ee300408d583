namespace IxteMex.Api.Data.Common
{
    public interface IWithId<T>
    {
    }
}

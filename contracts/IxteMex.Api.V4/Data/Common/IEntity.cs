namespace IxteMex.Api.V4.Data.Common
{
    public interface IEntity
    {

    }
}

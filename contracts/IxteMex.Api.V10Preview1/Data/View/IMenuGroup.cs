namespace IxteMex.Api.Data.View
{
    public interface IMenuGroup
    {
    }
}

namespace IxteMex.Api.Data.Screens
{
    public interface IScreen
    {
    }
}

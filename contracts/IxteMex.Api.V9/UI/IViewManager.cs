namespace IxteMex.Api.UI
{
    public interface IViewManager
    {
    }
}

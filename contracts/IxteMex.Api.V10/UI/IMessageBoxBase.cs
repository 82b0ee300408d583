namespace IxteMex.Api.UI
{
    public interface IMessageBoxBase
    {
    }
}

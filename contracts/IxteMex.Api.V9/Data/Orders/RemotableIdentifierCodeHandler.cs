namespace IxteMex.Api.Data.Orders
{
    public class RemotableIdentifierCodeHandler
    {
    }
}

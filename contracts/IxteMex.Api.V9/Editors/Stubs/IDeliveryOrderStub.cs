namespace IxteMex.Api.Editors.Stubs
{
    public interface IDeliveryOrderStub : IOrderStub
    {
    }
}

namespace IxteMex.Api.Editors.Stubs
{
    public interface INewDeliveryOrderStub : IDeliveryOrderStub
    {
    }
}

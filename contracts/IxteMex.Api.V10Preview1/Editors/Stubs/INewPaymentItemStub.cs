namespace IxteMex.Api.Editors.Stubs
{
    public interface INewPaymentItemStub : IPaymentItemStub
    {
    }
}

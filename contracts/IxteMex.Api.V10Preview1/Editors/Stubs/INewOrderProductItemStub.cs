namespace IxteMex.Api.Editors.Stubs
{
    public interface INewOrderProductItemStub : IOrderProductItemStub
    {
    }
}

namespace IxteMex.Api.Editors.Stubs
{
    public interface IOrderProductItemStub : IOrderRootItemStub
    {
    }
}

namespace IxteMex.Api.Editors.Stubs
{
    public interface IOrderServiceItemStub : IOrderRootItemStub
    {
    }
}

namespace IxteMex.Api.Editors.Stubs
{
    public interface IOrderRootItemStub : IOrderCookingItemStub
    {
    }
}

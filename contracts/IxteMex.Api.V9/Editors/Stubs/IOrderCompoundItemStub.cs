namespace IxteMex.Api.Editors.Stubs
{
    public interface IOrderCompoundItemStub : IOrderRootItemStub
    {
    }
}

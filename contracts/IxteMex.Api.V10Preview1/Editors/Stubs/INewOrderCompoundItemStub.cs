namespace IxteMex.Api.Editors.Stubs
{
    public interface INewOrderCompoundItemStub : IOrderCompoundItemStub
    {
    }
}

namespace IxteMex.Api.Editors.Stubs
{
    public interface INewOrderCompoundItemComponentStub : IOrderCompoundItemComponentStub
    {
    }
}

namespace IxteMex.Api.Editors.Stubs
{
    public interface IOrderCompoundItemComponentStub
    {
        object ConvertOrderCompoundItemComponent(object order);
    }
}

namespace IxteMex.Api.Editors.Stubs
{
    public interface INewOrderComboStub : IOrderComboStub
    {
    }
}

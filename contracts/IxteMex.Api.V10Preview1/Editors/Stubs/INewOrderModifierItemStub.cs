namespace IxteMex.Api.Editors.Stubs
{
    public interface INewOrderModifierItemStub : IOrderModifierItemStub
    {
    }
}

namespace IxteMex.Api.Editors.Stubs
{
    public interface INewOrderGuestItemStub : IOrderGuestItemStub
    {
    }
}

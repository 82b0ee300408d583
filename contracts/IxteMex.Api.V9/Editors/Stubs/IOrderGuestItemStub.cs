namespace IxteMex.Api.Editors.Stubs
{
    public interface IOrderGuestItemStub
    {
        object ConvertOrderGuestItem(object order);
    }
}

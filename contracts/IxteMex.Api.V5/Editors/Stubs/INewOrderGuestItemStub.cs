namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a OrderGuestItem created by an action of an edit session.
    /// </summary>
    public interface INewOrderGuestItemStub : IOrderGuestItemStub, INewEntityStub
    {
    }
}

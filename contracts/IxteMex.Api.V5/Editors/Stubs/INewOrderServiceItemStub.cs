namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a OrderServiceItem created by an action of an edit session.
    /// </summary>
    public interface INewOrderServiceItemStub : IOrderServiceItemStub, INewEntityStub
    {
    }
}

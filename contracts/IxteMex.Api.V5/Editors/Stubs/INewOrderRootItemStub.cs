namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a OrderRootItem created by an action of an edit session.
    /// </summary>
    public interface INewOrderRootItemStub : IOrderRootItemStub, INewEntityStub
    {
    }
}

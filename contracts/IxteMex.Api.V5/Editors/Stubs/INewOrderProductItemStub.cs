namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a OrderProductItem created by an action of an edit session.
    /// </summary>
    public interface INewOrderProductItemStub : IOrderProductItemStub, INewEntityStub
    {
    }
}

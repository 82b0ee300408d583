namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a OrderCompoundItem created by an action of an edit session.
    /// </summary>
    public interface INewOrderCompoundItemStub : IOrderCompoundItemStub, INewEntityStub
    {
    }
}

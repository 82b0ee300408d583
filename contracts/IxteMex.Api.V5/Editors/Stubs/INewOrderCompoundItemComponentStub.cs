namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a OrderCompoundItemComponent created by an action of an edit session.
    /// </summary>
    public interface INewOrderCompoundItemComponentStub : IOrderCompoundItemComponentStub, INewEntityStub
    {
    }
}

namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a OrderCombo created by an action of an edit session.
    /// </summary>
    public interface INewOrderComboStub : IOrderComboStub, INewEntityStub
    {
    }
}

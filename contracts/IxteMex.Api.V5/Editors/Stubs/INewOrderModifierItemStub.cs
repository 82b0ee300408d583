namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a OrderModifierItem created by an action of an edit session.
    /// </summary>
    public interface INewOrderModifierItemStub : IOrderModifierItemStub, INewEntityStub
    {
    }
}

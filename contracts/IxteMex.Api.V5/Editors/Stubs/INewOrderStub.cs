namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a Order created by an action of an edit session.
    /// </summary>
    public interface INewOrderStub : IOrderStub, INewEntityStub
    {
    }
}

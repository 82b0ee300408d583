namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a Client created by an action of an edit session.
    /// </summary>
    public interface INewClientStub : IClientStub, INewEntityStub
    {
    }
}

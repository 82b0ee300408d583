namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// A stub for an entity an edit session will create: the session and the index of the action
    /// that creates it.
    /// </summary>
    public interface INewEntityStub
    {
        int SessionNumber { get; }
        int ActionNumber { get; }
    }
}

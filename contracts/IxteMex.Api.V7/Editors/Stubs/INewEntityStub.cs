namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// An entity an edit session creates, known by the number of the action that creates it.
    /// </summary>
    public interface INewEntityStub
    {
        int ActionNumber { get; }
    }
}

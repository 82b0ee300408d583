namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a Reserve created by an action of an edit session.
    /// </summary>
    public interface INewReserveStub : IReserveStub, INewEntityStub
    {
    }
}

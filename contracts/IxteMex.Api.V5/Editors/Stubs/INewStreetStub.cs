namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a Street created by an action of an edit session.
    /// </summary>
    public interface INewStreetStub : IStreetStub, INewEntityStub
    {
    }
}

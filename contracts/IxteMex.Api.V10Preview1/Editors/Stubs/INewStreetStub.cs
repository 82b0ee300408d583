namespace IxteMex.Api.Editors.Stubs
{
    public interface INewStreetStub : IStreetStub
    {
    }
}

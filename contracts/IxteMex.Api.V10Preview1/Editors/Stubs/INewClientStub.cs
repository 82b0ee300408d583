namespace IxteMex.Api.Editors.Stubs
{
    public interface INewClientStub : IClientStub
    {
    }
}

namespace IxteMex.Api.V4.Editors.Stubs
{
    public interface IOrderStub
    {

    }
}

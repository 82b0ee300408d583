namespace IxteMex.Api.V4.Editors.Stubs
{
    public abstract class ExistingEntityStub
    {

    }
}

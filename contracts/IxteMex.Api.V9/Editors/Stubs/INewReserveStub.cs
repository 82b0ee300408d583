namespace IxteMex.Api.Editors.Stubs
{
    public interface INewReserveStub : IReserveStub, INewEntityStub
    {
    }
}

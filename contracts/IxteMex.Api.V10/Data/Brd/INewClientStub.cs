namespace IxteMex.Api.Data.Brd
{
    public interface INewClientStub
    {
    }
}

namespace IxteMex.Api.Data.Organization
{
    public interface IHostTerminal
    {
    }
}

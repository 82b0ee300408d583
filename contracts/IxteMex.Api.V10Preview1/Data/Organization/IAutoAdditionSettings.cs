namespace IxteMex.Api.Data.Organization
{
    public interface IAutoAdditionSettings
    {
    }
}

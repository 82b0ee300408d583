namespace IxteMex.Api
{
    public interface ILicensingService
    {
    }
}

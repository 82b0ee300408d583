namespace IxteMex.Api.Ipc
{
    public interface ILicensingService
    {
    }
}

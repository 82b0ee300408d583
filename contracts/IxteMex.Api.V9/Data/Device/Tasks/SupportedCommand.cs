namespace IxteMex.Api.Data.Device.Tasks
{
    public enum SupportedCommand
    {
        Code,
        DisplayName
    }
}

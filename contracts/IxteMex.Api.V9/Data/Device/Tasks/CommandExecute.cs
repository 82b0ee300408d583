namespace IxteMex.Api.Data.Device.Tasks
{
    public class CommandExecute
    {
    }
}

namespace IxteMex.Api.Data.Device.Tasks
{
    public class Ffd10CorrectionTask
    {
    }
}

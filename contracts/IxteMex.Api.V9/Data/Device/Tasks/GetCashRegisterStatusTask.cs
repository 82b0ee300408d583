namespace IxteMex.Api.Data.Device.Tasks
{
    public class GetCashRegisterStatusTask
    {
        public object StatusFields { get; set; }
    }
}

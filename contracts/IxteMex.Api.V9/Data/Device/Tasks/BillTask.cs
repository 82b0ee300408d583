namespace IxteMex.Api.Data.Device.Tasks
{
    public class BillTask
    {
        public object FiscalTags { get; set; }
    }
}

namespace IxteMex.Api.Data.Device.Tasks
{
    public class FiscalTag
    {
        public string Code { get; set; }

        public decimal Value { get; set; }

        public object ChildTags { get; set; }
    }
}

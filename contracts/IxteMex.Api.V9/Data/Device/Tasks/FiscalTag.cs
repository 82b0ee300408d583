namespace IxteMex.Api.Data.Device.Tasks
{
    public class FiscalTag
    {
        public string Code { get; set; }

        public string Value { get; set; }

        public object ChildTags { get; set; }
    }
}

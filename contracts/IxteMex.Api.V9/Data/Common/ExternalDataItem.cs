namespace IxteMex.Api.Data.Common
{
    public class ExternalDataItem
    {
        public bool IsPublic { get; set; }

        public string Value { get; set; }
    }
}

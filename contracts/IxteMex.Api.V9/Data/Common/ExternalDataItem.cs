namespace IxteMex.Api.Data.Common
{
    public class ExternalDataItem
    {
        public ExternalDataItem(object data, bool isPublic)
        {
            Data = data;
            IsPublic = isPublic;
        }

        public bool IsPublic { get; set; }

        public string Value { get; set; }

        public object Data { get; set; }
    }
}

namespace IxteMex.Api.Data.Common
{
    public class ExternalDataItem
    {
        public ExternalDataItem(string value, bool isPublic)
        {
            Value = value;
            IsPublic = isPublic;
        }

        public string Value { get; }

        /// <summary>Whether plug-ins other than the one that wrote the item may read it.</summary>
        public bool IsPublic { get; }
    }
}

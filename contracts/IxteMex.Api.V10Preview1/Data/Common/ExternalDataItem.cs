using System;

namespace IxteMex.Api.Data.Common
{
    [Serializable]
    public class ExternalDataItem
    {
        public ExternalDataItem(string data, bool isPublic)
        {
            Data = data;
            IsPublic = isPublic;
        }

        public bool IsPublic { get; set; }
        public string Value { get; set; }
        public string Data { get; }
    }
}

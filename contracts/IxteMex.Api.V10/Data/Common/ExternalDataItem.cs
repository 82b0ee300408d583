using System;

namespace IxteMex.Api.Data.Common
{
    [Serializable]
    public class ExternalDataItem
    {
        public bool IsPublic { get; set; }
        public string Value { get; set; }
    }
}

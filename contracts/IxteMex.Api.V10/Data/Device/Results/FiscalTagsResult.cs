using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class FiscalTagsResult
    {
        public int DocumentType { get; set; }
    }
}

using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class FiscalTagsResult
    {
        public FiscalTagsResult(int documentType, List<FiscalTag> tags)
        {
            DocumentType = documentType;
            Tags = tags;
        }

        public int DocumentType { get; set; }
        public List<FiscalTag> Tags { get; set; }
    }
}

using System.Collections.Generic;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Documents;

namespace IxteMex.Api.Data.Device.Results
{
    public class FiscalTagsResult
    {
        public FiscalTagsResult(DocumentType documentType, List<FiscalTag> tags)
        {
            DocumentType = documentType;
            Tags = tags;
        }

        public DocumentType DocumentType { get; set; }

        public List<FiscalTag> Tags { get; set; }
    }
}

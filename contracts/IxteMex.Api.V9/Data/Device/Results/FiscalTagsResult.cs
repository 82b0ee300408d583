using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Documents;

namespace IxteMex.Api.Data.Device.Results
{
    public class FiscalTagsResult
    {
        public FiscalTagsResult(DocumentType documentType, FiscalTag fiscalTag)
        {
            DocumentType = documentType;
            FiscalTag = fiscalTag;
        }

        public DocumentType DocumentType { get; set; }

        public object Tags { get; set; }

        public FiscalTag FiscalTag { get; set; }
    }
}

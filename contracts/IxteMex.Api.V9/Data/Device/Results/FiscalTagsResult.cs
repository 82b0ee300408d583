using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Documents;

namespace IxteMex.Api.Data.Device.Results
{
    public class FiscalTagsResult
    {
        public FiscalTagsResult(object documentType, object fiscalTag)
        {
            DocumentType = documentType;
            FiscalTag = fiscalTag;
        }

        public object DocumentType { get; set; }

        public object Tags { get; set; }

        public object FiscalTag { get; set; }
    }
}

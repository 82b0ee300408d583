using System;
using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class DirectIoResult
    {
        public DirectIoResult(Document document, string resultData)
        {
            Document = document;
            ResultData = resultData;
        }

        public Document Document { get; set; }
        public string ResultData { get; set; }
    }
}

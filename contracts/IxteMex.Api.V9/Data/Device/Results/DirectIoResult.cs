using IxteMex.Api.Data.Print;

namespace IxteMex.Api.Data.Device.Results
{
    public class DirectIoResult
    {
        public DirectIoResult(object document, object resultData)
        {
            Document = document;
            ResultData = resultData;
        }

        public object Document { get; set; }

        public object ResultData { get; set; }
    }
}

// Stand-in for braratroCard5.Mobile.Contracts.FrontToBizResponse (mobile card channel contract, not served by any registry): the cash server's answer to a mobile request.
using Newtonsoft.Json;

namespace braratroCard5.Mobile.Contracts
{
    public class FrontToBizResponse
    {
        public bool IsError { get; set; }
        public BraratroCard5MobileExceptionCode? ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string Result { get; set; }

        public static FrontToBizResponse CreateResult(string result)
        {
            return new FrontToBizResponse { Result = result };
        }

        public static FrontToBizResponse CreateErrorResult(BraratroCard5MobileExceptionCode errorCode, string errorMessage)
        {
            return new FrontToBizResponse { IsError = true, ErrorCode = errorCode, ErrorMessage = errorMessage };
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}

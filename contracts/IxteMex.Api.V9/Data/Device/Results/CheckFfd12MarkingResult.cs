using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class CheckFfd12MarkingResult
    {
        public CheckFfd12MarkingResult(bool isOnlineValidationError, string onlineValidationErrorDescription, int? itemProcessCode, int? markingCodeType, int? markingParseResult, int? localValidateResult, int? onlineValidateResult, int? itemStatusCode)
        {
            IsOnlineValidationError = isOnlineValidationError;
            OnlineValidationErrorDescription = onlineValidationErrorDescription;
            ItemProcessCode = itemProcessCode;
            MarkingCodeType = markingCodeType;
            MarkingParseResult = markingParseResult;
            LocalValidateResult = localValidateResult;
            OnlineValidateResult = onlineValidateResult;
            ItemStatusCode = itemStatusCode;
        }

        public bool IsOnlineValidationError { get; set; }
        public string OnlineValidationErrorDescription { get; set; }
        public int? ItemProcessCode { get; set; }
        public int? MarkingCodeType { get; set; }
        public int? MarkingParseResult { get; set; }
        public int? LocalValidateResult { get; set; }
        public int? OnlineValidateResult { get; set; }
        public int? ItemStatusCode { get; set; }
    }
}

using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class CheckFfd12MarkingResult
    {
        public bool IsOnlineValidationError { get; set; }
        public string OnlineValidationErrorDescription { get; set; }
        public int ItemProcessCode { get; set; }
        public int MarkingCodeType { get; set; }
        public int MarkingParseResult { get; set; }
        public int LocalValidateResult { get; set; }
        public int OnlineValidateResult { get; set; }
        public int ItemStatusCode { get; set; }
    }
}

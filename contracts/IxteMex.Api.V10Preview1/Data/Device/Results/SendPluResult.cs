using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class SendPluResult
    {
        public bool Success { get; set; }
        public List<SendPluItemResult> ItemResults { get; set; }
    }
}

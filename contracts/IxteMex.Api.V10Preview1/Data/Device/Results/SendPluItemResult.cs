using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class SendPluItemResult
    {
        public Guid? PluItemId { get; set; }
        public int PluStatus { get; set; }
        public string PluStatusDescription { get; set; }
    }
}

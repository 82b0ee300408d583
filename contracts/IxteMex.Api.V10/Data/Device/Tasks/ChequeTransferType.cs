using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class ChequeTransferType
    {
        public ChequeTransferType BankPayingAgent { get; set; }
        public ChequeTransferType BankPayingSubagent { get; set; }
        public ChequeTransferType PayingAgent { get; set; }
        public ChequeTransferType PayingSubagent { get; set; }
        public ChequeTransferType Attorney { get; set; }
        public ChequeTransferType Commissioner { get; set; }
        public ChequeTransferType Agent { get; set; }
    }
}

using System;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class CashRegisterResult
    {
        public string Message { get; set; }
        public decimal? CashSum { get; set; }
        public decimal? TotalIncomeSum { get; set; }
        public int Session { get; set; }
        public string SerialNumber { get; set; }
        public string DocumentNumber { get; set; }
        public int SaleNumber { get; set; }
        public int BillNumber { get; set; }
        public string RtcDateTime { get; set; }
        public string DocumentSign { get; set; }
        public string FnSerialNumber { get; set; }
        public bool NearPaperEnd { get; set; }
    }
}

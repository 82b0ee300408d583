using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Results
{
    [Serializable]
    public class CashRegisterResult : PostResult
    {
        public CashRegisterResult(decimal? cashSum, decimal? totalIncomeSum, int? session, string serialNumber, string documentNumber, int? saleNumber, int? billNumber, string rtcDateTime, string documentSign, string fnSerialNumber, bool? nearPaperEnd)
        {
            CashSum = cashSum;
            TotalIncomeSum = totalIncomeSum;
            Session = session;
            SerialNumber = serialNumber;
            DocumentNumber = documentNumber;
            SaleNumber = saleNumber;
            BillNumber = billNumber;
            RtcDateTime = rtcDateTime;
            DocumentSign = documentSign;
            FnSerialNumber = fnSerialNumber;
            NearPaperEnd = nearPaperEnd;
        }

        public CashRegisterResult() { }
        public string Message { get; set; }
        public decimal? CashSum { get; set; }
        public decimal? TotalIncomeSum { get; set; }
        public int? Session { get; set; }
        public string SerialNumber { get; set; }
        public string DocumentNumber { get; set; }
        public int? SaleNumber { get; set; }
        public int? BillNumber { get; set; }
        public string RtcDateTime { get; set; }
        public string DocumentSign { get; set; }
        public string FnSerialNumber { get; set; }
        public bool? NearPaperEnd { get; set; }
        public bool Success { get; set; }
        public List<CashRegisterVatData> DailyVatTotalizers { get; set; }
        public List<CashRegisterVatData> ChequeVatTotalizers { get; set; }
    }
}

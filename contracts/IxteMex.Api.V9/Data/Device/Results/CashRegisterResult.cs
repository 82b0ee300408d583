using System;

namespace IxteMex.Api.Data.Device.Results
{
    public class CashRegisterResult
    {
        public CashRegisterResult()
        {
        }

        public CashRegisterResult(decimal cashSum, decimal totalIncomeSum, int? session, int serialNumber, int documentNumber, int? saleNumber, int? billNumber, DateTime rtcDateTime, string documentSign, int fnSerialNumber, bool? nearPaperEnd)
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

        public object Success { get; set; }

        public string Message { get; set; }

        public decimal CashSum { get; set; }

        public decimal TotalIncomeSum { get; set; }

        public int? Session { get; set; }

        public int SerialNumber { get; set; }

        public int DocumentNumber { get; set; }

        public int? SaleNumber { get; set; }

        public int? BillNumber { get; set; }

        public object DailyVatTotalizers { get; set; }

        public object ChequeVatTotalizers { get; set; }

        public DateTime RtcDateTime { get; set; }

        public string DocumentSign { get; set; }

        public int FnSerialNumber { get; set; }

        public bool? NearPaperEnd { get; set; }
    }
}

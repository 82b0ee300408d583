using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// What the cash register returns after a fiscal operation: its counters, the document's numbers and VAT totals.
    /// </summary>
    [Serializable]
    public class CashRegisterResult : PostResult
    {
        public CashRegisterResult(decimal? cashSum, decimal? totalIncomeSum, int? session, string serialNumber, int? documentNumber, int? saleNumber, int? billNumber, string rtcDateTime)
        {
            CashSum = cashSum;
            TotalIncomeSum = totalIncomeSum;
            Session = session;
            SerialNumber = serialNumber;
            DocumentNumber = documentNumber;
            SaleNumber = saleNumber;
            BillNumber = billNumber;
            RtcDateTime = rtcDateTime;
        }

        public decimal? CashSum { get; set; }

        public decimal? TotalIncomeSum { get; set; }

        public int? Session { get; set; }

        public string SerialNumber { get; set; }

        public int? DocumentNumber { get; set; }

        public int? SaleNumber { get; set; }

        public int? BillNumber { get; set; }

        public string RtcDateTime { get; set; }

        public List<CashRegisterVatData> DailyVatTotalizers { get; set; }

        public List<CashRegisterVatData> ChequeVatTotalizers { get; set; }
    }
}

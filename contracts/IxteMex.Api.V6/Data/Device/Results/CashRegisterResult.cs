using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// The result of a cash register operation.
    /// </summary>
    [Serializable]
    public class CashRegisterResult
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

        public bool Success { get; set; }

        public string Message { get; set; }

        public decimal? CashSum { get; set; }

        public decimal? TotalIncomeSum { get; set; }

        public int? Session { get; set; }

        public string SerialNumber { get; set; }

        public int? DocumentNumber { get; set; }

        public int? SaleNumber { get; set; }

        public int? BillNumber { get; set; }

        public string RtcDateTime { get; set; }
    }
}

using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// The status fields a cash register reports; a field it did not report is null.
    /// </summary>
    [Serializable]
    public class CashRegisterStatus : PostResult
    {
        public bool HaveRegisterDateTime { get; set; }

        public DateTime? RegisterDateTime { get; set; }

        public string ExtendedStatus { get; set; }

        public int? OfdDocumentNumber { get; set; }

        public string OfdUrl { get; set; }

        public string OfdOrgName { get; set; }

        public string OfdSalesAddress { get; set; }

        public string OfdKkmRegistrationNumber { get; set; }

        public string OfdChequeDateTime { get; set; }

        public int? ErrorCode { get; set; }

        public bool? IsOfdConnected { get; set; }

        public int? SessionStatus { get; set; }

        public bool? RestaurantMode { get; set; }

        public bool? OfflineMode { get; set; }

        public bool? FiscalStorage { get; set; }

        public int? OfdResponseCode { get; set; }

        public int? FnResponseCode { get; set; }

        public int? OfdBufferedDocuments { get; set; }

        public double? OfdChequeSum { get; set; }

        public string OfdTaxpayerIdNumber { get; set; }

        public string StatusBarInfo { get; set; }

        public string SerialNumber { get; set; }

        public int? SessionNumber { get; set; }

        public double? SalesSumTotal { get; set; }

        public double? SalesSum { get; set; }

        public int? RefundsCount { get; set; }

        public double? RefundsSum { get; set; }

        public int? CancelCount { get; set; }

        public double? CancelSum { get; set; }

        public double? CashPaymentSum { get; set; }

        public double? NonCashPaymentsSum { get; set; }

        public int? SalesCount { get; set; }

        public int? OfdFirstUnsentDocumentNumber { get; set; }
    }
}

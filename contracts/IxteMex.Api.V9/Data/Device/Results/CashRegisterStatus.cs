using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Device.Results
{
    public class CashRegisterStatus
    {
        public DateTime HaveRegisterDateTime { get; set; }

        public string ExtendedStatus { get; set; }

        public int? OfdDocumentNumber { get; set; }

        public string OfdUrl { get; set; }

        public string OfdOrgName { get; set; }

        public string OfdSalesAddress { get; set; }

        public int RegistrationNumber { get; set; }

        public int FiscalModuleSerialNumber { get; set; }

        public DateTime FiscalModuleActivationDate { get; set; }

        public DateTime FiscalModuleExpirationDate { get; set; }

        public DateTime OfdChequeDateTime { get; set; }

        public int? ErrorCode { get; set; }

        public bool? IsOfdConnected { get; set; }

        public int? SessionStatus { get; set; }

        public bool? RestaurantMode { get; set; }

        public bool? OfflineMode { get; set; }

        public bool? FiscalStorage { get; set; }

        public int? OfdResponseCode { get; set; }

        public int? FnResponseCode { get; set; }

        public int? OfdBufferedDocuments { get; set; }

        public int? OfdChequeSum { get; set; }

        public int OfdTaxpayerIdNumber { get; set; }

        public string StatusBarInfo { get; set; }

        public DateTime RegisterDateTime { get; set; }

        public int SerialNumber { get; set; }

        public int? SessionNumber { get; set; }

        public int? SalesSumTotal { get; set; }

        public int? SalesSum { get; set; }

        public int? RefundsCount { get; set; }

        public int? RefundsSum { get; set; }

        public int? CancelCount { get; set; }

        public int? CancelSum { get; set; }

        public int? CashPaymentSum { get; set; }

        public int? NonCashPaymentsSum { get; set; }

        public int? SalesCount { get; set; }

        public int? OfdFirstUnsentDocumentNumber { get; set; }

        public bool? NearPaperEnd { get; set; }

        public List<FiscalModuleErrorInfo> FiscalModuleErrors { get; set; }

        public List<FiscalModuleWarningInfo> FiscalModuleWarnings { get; set; }
    }
}

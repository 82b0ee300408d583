using System;

namespace IxteMex.Api.Data.Device.Results
{
    /// <summary>
    /// The status fields a cash register reports.
    /// </summary>
    [Serializable]
    public class CashRegisterStatus
    {
        public bool HaveRegisterDateTime { get; set; }

        public DateTime? RegisterDateTime { get; set; }

        public string ExtendedStatus { get; set; }

        public string OfdDocumentNumber { get; set; }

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
    }
}

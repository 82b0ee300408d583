using System;

namespace IxteMex.Api.Data.Device.Tasks
{
    [Serializable]
    public class CashRegisterStatusField
    {
        public CashRegisterStatusField ErrorCode { get; set; }
        public CashRegisterStatusField RegisterDateTime { get; set; }
        public CashRegisterStatusField IsOfdConnected { get; set; }
        public CashRegisterStatusField SessionStatus { get; set; }
        public CashRegisterStatusField RestaurantMode { get; set; }
        public CashRegisterStatusField OfflineMode { get; set; }
        public CashRegisterStatusField FiscalStorage { get; set; }
        public CashRegisterStatusField ExtendedStatus { get; set; }
        public CashRegisterStatusField OfdResponseCode { get; set; }
        public CashRegisterStatusField FnResponseCode { get; set; }
        public CashRegisterStatusField OfdBufferedDocuments { get; set; }
        public CashRegisterStatusField OfdDocumentNumber { get; set; }
        public CashRegisterStatusField OfdFirstUnsentDocumentNumber { get; set; }
        public CashRegisterStatusField OfdUrl { get; set; }
        public CashRegisterStatusField OfdOrgName { get; set; }
        public CashRegisterStatusField OfdSalesAddress { get; set; }
        public CashRegisterStatusField OfdChequeDateTime { get; set; }
        public CashRegisterStatusField OfdChequeSum { get; set; }
        public CashRegisterStatusField OfdTaxpayerIdNumber { get; set; }
        public CashRegisterStatusField StatusBarInfo { get; set; }
        public CashRegisterStatusField SerialNumber { get; set; }
        public CashRegisterStatusField SessionNumber { get; set; }
        public CashRegisterStatusField SalesSumTotal { get; set; }
        public CashRegisterStatusField SalesSum { get; set; }
        public CashRegisterStatusField RefundsCount { get; set; }
        public CashRegisterStatusField RefundsSum { get; set; }
        public CashRegisterStatusField CancelCount { get; set; }
        public CashRegisterStatusField CancelSum { get; set; }
        public CashRegisterStatusField CashPaymentSum { get; set; }
        public CashRegisterStatusField NonCashPaymentsSum { get; set; }
        public CashRegisterStatusField RegistrationNumber { get; set; }
        public CashRegisterStatusField SalesCount { get; set; }
        public CashRegisterStatusField NearPaperEnd { get; set; }
        public CashRegisterStatusField FiscalModuleSerialNumber { get; set; }
        public CashRegisterStatusField FiscalModuleActivationDate { get; set; }
        public CashRegisterStatusField FiscalModuleExpirationDate { get; set; }
        public CashRegisterStatusField FiscalModuleHealth { get; set; }
    }
}

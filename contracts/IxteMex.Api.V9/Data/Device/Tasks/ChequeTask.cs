using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class ChequeTask : CashRegisterTask
    {
        public ChequeTask()
        {
        }

        public ChequeTask(decimal cashPayment, string settlementAddress, string settlementPlace, OrganizationDetailsInfo customerDetailsInfo, bool storno, bool isCancellation, List<ChequeSale> sales, int cancellingSaleNumber, decimal? discount, decimal? increase, decimal resultSum, decimal discountSum, decimal increaseSum, decimal prepaymentSum, string tableNumber, Guid? orderId, int orderNum, int tableNum, bool printNds, bool printArticle, string textAfterCheque, string textBeforeCheque, bool isBuy, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId)
        {
            CashPayment = cashPayment;
            SettlementAddress = settlementAddress;
            SettlementPlace = settlementPlace;
            CustomerDetailsInfo = customerDetailsInfo;
            Storno = storno;
            IsCancellation = isCancellation;
            Sales = sales;
            CancellingSaleNumber = cancellingSaleNumber;
            Discount = discount;
            Increase = increase;
            ResultSum = resultSum;
            DiscountSum = discountSum;
            IncreaseSum = increaseSum;
            PrepaymentSum = prepaymentSum;
            TableNumber = tableNumber;
            OrderId = orderId;
            OrderNum = orderNum;
            TableNum = tableNum;
            PrintNds = printNds;
            PrintArticle = printArticle;
            TextAfterCheque = textAfterCheque;
            TextBeforeCheque = textBeforeCheque;
            IsBuy = isBuy;
        }

        public Guid? OrderId { get; set; }

        public List<ChequePayment> CashPayments { get; set; }

        public List<ChequePayment> CardPayments { get; set; }

        public List<ChequeSale> Sales { get; set; }

        public bool IsRefund { get; set; }

        public bool IsCancellation { get; set; }

        public decimal CashPayment { get; set; }

        public string SettlementAddress { get; set; }

        public string SettlementPlace { get; set; }

        public int CancellingSaleNumber { get; set; }

        public decimal DiscountPercent { get; set; }

        public decimal IncreasePercent { get; set; }

        public decimal ResultSum { get; set; }

        public decimal DiscountSum { get; set; }

        public decimal IncreaseSum { get; set; }

        public int OrderNumber { get; set; }

        public string TableNumber { get; set; }

        public bool PrintVat { get; set; }

        public bool PrintArticle { get; set; }

        public string TextAfterCheque { get; set; }

        public string TextBeforeCheque { get; set; }

        public IReadOnlyList<Guid> PrepaymentIds { get; set; }

        public decimal PrepaymentSum { get; set; }

        public decimal RoundSum { get; set; }

        public int BillNumber { get; set; }

        public DateTime OperationTime { get; set; }

        public bool IsOfdElectronicChequeOnly { get; set; }

        public string OfdPhoneNumber { get; set; }

        public string OfdEmail { get; set; }

        public TaxationSystem? TaxationSystem { get; set; }

        public string AdditionalChequeAttribute { get; set; }

        public bool IsBuy { get; set; }

        public bool IsInternetPayment { get; set; }

        public FfdDocumentType? DocumentType { get; set; }

        public decimal CreditSum { get; set; }

        public decimal ConsiderationSum { get; set; }

        public DateTime OpenTime { get; set; }

        public bool IsProductRefund { get; set; }

        public bool IsPaymentTypeFastReplacement { get; set; }

        public EInvoiceType EInvoiceType { get; set; }

        public int EInvoiceNumber { get; set; }

        public OrganizationDetailsInfo CustomerDetailsInfo { get; set; }

        public bool Storno { get; set; }

        public decimal? Discount { get; set; }

        public decimal? Increase { get; set; }

        public int OrderNum { get; set; }

        public int TableNum { get; set; }

        public bool PrintNds { get; set; }

        public List<FiscalTag> FiscalTags { get; set; }
    }
}

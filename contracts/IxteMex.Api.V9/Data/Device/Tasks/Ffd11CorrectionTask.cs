using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Device.Tasks
{
    public class Ffd11CorrectionTask : CashRegisterTask
    {
        public Ffd11CorrectionTask()
        {
        }

        public Ffd11CorrectionTask(decimal cashPayment, string settlementAddress, string settlementPlace, OrganizationDetailsInfo customerDetailsInfo, bool storno, bool isCancellation, List<ChequeSale> sales, int cancellingSaleNumber, decimal? discount, decimal? increase, decimal resultSum, decimal? discountSum, decimal? increaseSum, decimal prepaymentSum, string tableNumber, Guid? orderId, int orderNum, int tableNum, bool printNds, bool printArticle, Document textAfterCheque, Document textBeforeCheque, Guid? id, string cashierName, Guid? cashierId, string cashierTaxpayerId)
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
        }

        public FfdDocumentType? DocumentType { get; set; }

        public CorrectionReason CorrectionReason { get; set; }

        public string DocumentDate { get; set; }

        public string DocumentNumber { get; set; }

        public decimal CreditSum { get; set; }

        public decimal ConsiderationSum { get; set; }

        public decimal? RoundSum { get; set; }

        public int BillNumber { get; set; }

        public DateTime OperationTime { get; set; }

        public bool IsOfdElectronicChequeOnly { get; set; }

        public string OfdPhoneNumber { get; set; }

        public string OfdEmail { get; set; }

        public TaxationSystem? TaxationSystem { get; set; }

        public List<ChequePayment> CashPayments { get; set; }

        public List<ChequePayment> CardPayments { get; set; }

        public List<ChequeSale> Sales { get; set; }

        public IReadOnlyList<Guid> PrepaymentIds { get; set; }

        public string AdditionalChequeAttribute { get; set; }

        public decimal CashPayment { get; set; }

        public string SettlementAddress { get; set; }

        public string SettlementPlace { get; set; }

        public OrganizationDetailsInfo CustomerDetailsInfo { get; set; }

        public bool Storno { get; set; }

        public bool IsCancellation { get; set; }

        public int CancellingSaleNumber { get; set; }

        public decimal? Discount { get; set; }

        public decimal? Increase { get; set; }

        public decimal ResultSum { get; set; }

        public decimal? DiscountSum { get; set; }

        public decimal? IncreaseSum { get; set; }

        public decimal PrepaymentSum { get; set; }

        public string TableNumber { get; set; }

        public Guid? OrderId { get; set; }

        public int OrderNum { get; set; }

        public int TableNum { get; set; }

        public bool PrintNds { get; set; }

        public bool PrintArticle { get; set; }

        public Document TextAfterCheque { get; set; }

        public Document TextBeforeCheque { get; set; }
    }
}

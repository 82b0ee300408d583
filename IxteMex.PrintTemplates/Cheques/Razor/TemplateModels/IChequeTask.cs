using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cheque task as print templates see it.</summary>
    public interface IChequeTask {
        string CashierName { get; }
        OperationKind OperationKind { get; }
        bool Detailed { get; }
        decimal CashPayment { get; }
        decimal ResultSum { get; }
        bool IsStorno { get; }
        bool IsBuy { get; }
        bool PrintNds { get; }
        Guid? GuestId { get; }
        IEnumerable<IChequeTaskSale> Sales { get; }
        IEnumerable<IChequeTaskDiscountItem> LocalTaxes { get; }
        IEnumerable<IChequeTaskDiscountItem> LocalTaxVats { get; }
        IEnumerable<IChequeTaskDiscountItem> Vats { get; }
        IEnumerable<IChequeTaskDiscountItem> Increases { get; }
        IEnumerable<IChequeTaskDiscountItem> Discounts { get; }
        IEnumerable<IChequeTaskPrepayItem> Prepayments { get; }
        IEnumerable<IChequeTaskPaymentItem> CashPayments { get; }
        IEnumerable<IChequeTaskPaymentItem> CardPayments { get; }
        IEnumerable<IChequeTaskPaymentItem> AdditionalPayments { get; }
    }
}

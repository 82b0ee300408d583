using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Receipt as XSLT cheque templates see it.</summary>
    public interface IReceipt
    {
        IChequeSettings Settings { get; }
        ICashChequeInfo Info { get; }
        bool IsFullCheque { get; }
        bool IsStorno { get; }
        Int32? ParentOrderNumber { get; }
        Int32 OrderNumber { get; }
        decimal Sum { get; }
        decimal VatSum { get; }
        decimal ResultSum { get; }
        decimal PaymentsSum { get; }
        decimal ChangeSum { get; }
        bool HasMultiplePayments { get; }
        IEnumerable<IReceiptSale> Sales { get; }
        IEnumerable<INonCategorialDiscountIncrease> Increases { get; }
        IEnumerable<INonCategorialDiscountIncrease> Discounts { get; }
        IEnumerable<IReceiptPayment> Prepays { get; }
        IEnumerable<IReceiptPayment> Payments { get; }
        IEnumerable<XElement> BeforeCheque { get; }
        IEnumerable<XElement> AfterCheque { get; }
        string SectionName { get; }
        string WaiterName { get; }
        IEnumerable<IReceiptVat> Vats { get; }
        Int32 TableNumber { get; }
        Int32 GuestsAmount { get; }
    }
}

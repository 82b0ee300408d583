using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Cash memo as XSLT cheque templates see it.</summary>
    public interface ICashMemo
    {
        IChequeSettings Settings { get; }
        ICashChequeInfo Info { get; }
        int OrderNumber { get; }
        decimal ChangeSum { get; }
        decimal ResultSum { get; }
        decimal VatSum { get; }
        decimal SubTotal { get; }
        IEnumerable<ICashMemoChequePaymentItem> Prepays { get; }
        IEnumerable<ICashMemoChequePaymentItem> Payments { get; }
        IEnumerable<ICashMemoChequeProductItem> Products { get; }
        IEnumerable<ICashMemoChequeProductItem> ProductsDeletedWithoutWriteoff { get; }
        IEnumerable<ICashMemoChequeProductItem> ProductsDeletedWithWriteoff { get; }
        IEnumerable<ICashMemoChequeDiscountItem> Discounts { get; }
        IEnumerable<ICashMemoChequeVatItem> Vats { get; }
        int ItemsCount { get; }
        string WaiterName { get; }
        int TableNumber { get; }
    }
}

/*
 * Projects one VAT invoice item into the detailed invoice line used by templates. Only the
 * Brarovo.Data detailed subclass carries a dish amount. Any other item gets an Amount of zero.
 */
using Brarovo.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    internal sealed class DetailedVatInvoiceItem : IDetailedVatInvoiceItem
    {
        internal DetailedVatInvoiceItem(AbstractVatInvoiceItem vatInvoiceItem)
        {
            Name = vatInvoiceItem.Description;
            // The fully qualified name is needed because this class has the same name as the
            // Brarovo.Data type.
            Amount = (vatInvoiceItem as Brarovo.Data.DetailedVatInvoiceItem)?.DishAmount ?? decimal.Zero;
            Sum = vatInvoiceItem.Sum;
            VatRate = vatInvoiceItem.VatPercent;
            SumWithVat = vatInvoiceItem.SumWithVat;
        }

        public string Name { get; }
        public decimal Amount { get; }
        public decimal Sum { get; }
        public decimal VatRate { get; }
        public decimal SumWithVat { get; }
    }
}

using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Vat invoice as print templates see it.</summary>
    public interface IVatInvoice : ICashChequeBase {
        string Number { get; }
        DateTime DocumentTime { get; }
        ICustomer Customer { get; }
        IOrganizationDetailsInfo OrganizationDetails { get; }
        decimal TotalSum { get; }
        string FiscalChequeNumber { get; }
        string CashRegisterNumber { get; }
        IOrder Order { get; }
        IEnumerable<ITaxCategoryInfo> TaxCategories { get; }
        IEnumerable<IDetailedVatInvoiceItem> VatInvoiceItems { get; }
        IDictionary<IPaymentType, decimal> VatPayments { get; }
        IPaCompanyDetails PACompanyDetails { get; }
        bool IsSplitVat { get; }
    }
}

/*
 * Builds the print-template model of a VAT invoice for an order. Create checks the cheque data,
 * the order and the parameters, makes a ConvertContext, and converts the common and cash cheque
 * data. The constructor copies the number, time, fiscal register number and split-VAT flag from
 * the parameters, converts the order, and derives the items, tax categories and total from the
 * invoice items. It also loads the customer entity by id through ServiceFactory to fill in the
 * customer and organization details.
 */
namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
using Brarovo.CashServer.Cheques.Razor.DataModels;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common.Barcodes;
using System;
using System.Collections.Generic;
using IChequeCommonInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IChequeCommonInfo;
using ICashChequeInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICashChequeInfo;
using ICurrencyInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICurrencyInfo;
using ICustomer = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICustomer;
using IDetailedVatInvoiceItem = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDetailedVatInvoiceItem;
using IOrder = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrder;
using IOrganizationDetailsInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrganizationDetailsInfo;
using IPaCompanyDetails = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IPaCompanyDetails;
using IPaymentType = IxteMex.PrintTemplates.RmsEntityWrappers.IPaymentType;
using IProduct = IxteMex.PrintTemplates.RmsEntityWrappers.IProduct;
using IReceiptCheque = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReceiptCheque;
using IReceiptChequeExtensions = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReceiptChequeExtensions;
using ITaxCategoryInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ITaxCategoryInfo;
using ITemplateRootModel = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ITemplateRootModel;
using IVatInvoice = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IVatInvoice;
using System.Linq;
using Customer = Brarovo.CashServer.Cheques.Razor.DataModels.Customer;
using DetailedVatInvoiceItem = Brarovo.CashServer.Cheques.Razor.DataModels.DetailedVatInvoiceItem;
using OrganizationDetailsInfo = Brarovo.CashServer.Cheques.Razor.DataModels.OrganizationDetailsInfo;
using IxteMex.PrintTemplates.RmsEntityWrappers;

sealed class VatInvoice : CashChequeBase, IVatInvoice, ITemplateRootModel
{
    public string Number { get; }
    public DateTime DocumentTime { get; }
    public ICustomer Customer { get; }
    public IOrganizationDetailsInfo OrganizationDetails { get; }
    public decimal TotalSum { get; }
    public string FiscalChequeNumber { get; } 
    public string CashRegisterNumber { get; }
    public IOrder Order { get; }
    public IEnumerable<ITaxCategoryInfo> TaxCategories { get; }
    public IEnumerable<IDetailedVatInvoiceItem> VatInvoiceItems { get; }
    public IDictionary<IPaymentType, decimal> VatPayments { get; }
    public IPaCompanyDetails PACompanyDetails { get; }
    public bool IsSplitVat { get; }


    private VatInvoice(ConvertContext context, IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo, IBaseOrder order,
        VatInvoiceParameters vatInvoiceParameters, IReadOnlyCollection<AbstractVatInvoiceItem> vatInvoiceItems, IReadOnlyDictionary<Brarovo.CashServer.Services.Data.IPaymentType, decimal> vatPayments): base(commonInfo, chequeInfo)
    {
        // Number, time and register number come straight from the parameters; the fiscal register
        // number is stored as CashRegisterNumber.
        Number = vatInvoiceParameters.Number;
        DocumentTime = vatInvoiceParameters.DocumentTime;
        CashRegisterNumber = vatInvoiceParameters.FiscalRegisterNumber;
        IsSplitVat = vatInvoiceParameters.IsSplitVat;
        // PACompanyDetails stays null when the parameters carry none.
        if (vatInvoiceParameters.PaCompanyDetails != null)
        { 
            PACompanyDetails = context.Convert(vatInvoiceParameters.PaCompanyDetails);
        } 
        // Takes the order's last fiscal cheque number, or null when there is none.
        FiscalChequeNumber = order.FiscalChequeNumbers.LastOrDefault();
        Order = context.ConvertOrGetConverted(order);
        VatInvoiceItems = vatInvoiceItems.Select(x => new DetailedVatInvoiceItem(x)).ToList();
        // Payment type keys are wrapped into template payment types. A null vatPayments gives an
        // empty dictionary rather than null.
        VatPayments = vatPayments?.ToDictionary(x => context.WrapContext.WrapOrGetWrapped(x.Key), x => x.Value) ?? new Dictionary<IPaymentType, decimal>();

        // Each invoice item gives one tax category: the VAT percent becomes a fraction, and the
        // VAT amount is SumWithVat minus Sum. For example, Sum 100, SumWithVat 120 and VatPercent
        // 20 give a rate of 0.2 and a tax of 20.
        TaxCategories = vatInvoiceItems.Select(entry => new TaxCategoryInfo(entry.Description, entry.Sum, entry.VatPercent / 100, entry.SumWithVat - entry.Sum)).ToList();
        // The total is the sum of SumWithVat over all items, so an empty item collection gives 0.
        TotalSum = vatInvoiceItems.Sum(i=>i.SumWithVat);
        // The customer is read from the common entities service by the parameters' CustomerId. Its
        // Name and Counteragent also feed the organization details.
        var customer = ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(vatInvoiceParameters.CustomerId);
        Customer = new Customer(customer);
        OrganizationDetails = new OrganizationDetailsInfo(customer.Name, customer.Counteragent);
    }

    internal static IVatInvoice Create(ChequeCommonData chequeCommonData, CashChequeData cashChequeData, IBaseOrder order, VatInvoiceParameters vatInvoiceParameters,
        IReadOnlyCollection<AbstractVatInvoiceItem> vatInvoiceItems, IReadOnlyDictionary<Brarovo.CashServer.Services.Data.IPaymentType, decimal> vatPayments)
    {
        if (chequeCommonData == null)
            throw new ArgumentNullException(nameof(chequeCommonData));
        if (cashChequeData == null)
            throw new ArgumentNullException(nameof(cashChequeData));
        if (order == null)
            throw new ArgumentNullException(nameof(order));
        if (vatInvoiceParameters == null)
            throw new ArgumentNullException(nameof(vatInvoiceParameters));

        var context = new ConvertContext();

        // vatInvoiceItems is not checked here, so a null collection fails in the constructor's
        // Select. A null vatPayments is allowed.
        return new VatInvoice(context, context.Convert(chequeCommonData), context.Convert(cashChequeData), order, vatInvoiceParameters,
            vatInvoiceItems, vatPayments);
    }
}
}

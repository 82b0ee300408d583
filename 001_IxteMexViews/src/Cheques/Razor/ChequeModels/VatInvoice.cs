/*
 * Builds the printable VAT invoice model. Create checks the cheque data, order and parameters,
 * then passes one ConvertContext to the constructor. The constructor copies number, time, register
 * number and split-VAT flag from the parameters, and takes the last fiscal cheque number from the
 * order. It turns each invoice item into both a detailed item and a tax category, totals the sums
 * with VAT, and wraps the payment-type keys. It also fetches the customer entity by id to fill
 * both Customer and OrganizationDetails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using IxteMex.Views.Cheques.Razor.DataModels;
using IPaymentType = IxteMex.PrintTemplates.RmsEntityWrappers.IPaymentType;
using ICustomer = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICustomer;

namespace IxteMex.Views.Cheques.Razor.ChequeModels {
    internal sealed class VatInvoice : CashChequeBase, IVatInvoice {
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

        private VatInvoice(
            ConvertContext context, 
            IChequeCommonInfo commonInfo, 
            ICashChequeInfo chequeInfo, 
            IBaseOrder order, 
            VatInvoiceParameters vatInvoiceParameters,
            IReadOnlyCollection<AbstractVatInvoiceItem> vatInvoiceItems,
            IReadOnlyDictionary<Brarovo.CashServer.Services.Data.IPaymentType, decimal> vatPayments) : base(commonInfo, chequeInfo) {
            Number = vatInvoiceParameters.Number;
            DocumentTime = vatInvoiceParameters.DocumentTime;
            CashRegisterNumber = vatInvoiceParameters.FiscalRegisterNumber;
            IsSplitVat = vatInvoiceParameters.IsSplitVat;
            // PACompanyDetails stays null when the parameters carry none.
            if (vatInvoiceParameters.PaCompanyDetails != null) {
                PACompanyDetails = context.Convert(vatInvoiceParameters.PaCompanyDetails);
            }

            // Casting to int? makes LastOrDefault return null for an empty list, so ToString gives
            // an empty string instead of "0". For example, numbers [12, 15] give "15".
            FiscalChequeNumber = order.FiscalChequeNumbers.Cast<int?>().LastOrDefault().ToString();

            Order = context.ConvertOrGetConverted(order);

            VatInvoiceItems = vatInvoiceItems.Select(x => new DetailedVatInvoiceItem(x)).ToList();


            // A null payment map becomes an empty dictionary. Otherwise each cash-server payment
            // type key is replaced by its wrapped template counterpart, and the amounts are kept.
            VatPayments = vatPayments?.ToDictionary(x => context.WrapContext.WrapOrGetWrapped(x.Key), x => x.Value) ?? new Dictionary<IPaymentType, decimal>();

            // Each invoice item gives one tax category: the net sum, the rate as a fraction and
            // the VAT amount. For example, Sum 100, VatPercent 20 and SumWithVat 120 give rate 0.2
            // and VAT 20.
            TaxCategories = new List<ITaxCategoryInfo>(vatInvoiceItems.Select(entry => new TaxCategoryInfo(
                    entry.Description,
                    entry.Sum,
                    entry.VatPercent / 100m,
                    entry.SumWithVat - entry.Sum)
                ).ToList());

            // The total is the gross amount, summed over SumWithVat; an empty item list gives 0.
            TotalSum = vatInvoiceItems.Sum(i => i.SumWithVat);

            // The customer is read from the global service factory rather than from the order. The
            // same entity's Name and Counteragent also fill OrganizationDetails.
            var customerEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(vatInvoiceParameters.CustomerId);
            Customer = new DataModels.Customer(customerEntity, null);

            OrganizationDetails = new OrganizationDetailsInfo(customerEntity.Name, customerEntity.Counteragent);
        }

        internal static IVatInvoice Create(
            ChequeCommonData chequeCommonData, 
            CashChequeData cashChequeData, 
            IBaseOrder order,
            VatInvoiceParameters vatInvoiceParameters,
            IReadOnlyCollection<AbstractVatInvoiceItem> vatInvoiceItems, 
            IReadOnlyDictionary<Brarovo.CashServer.Services.Data.IPaymentType, decimal> vatPayments) {

            if (chequeCommonData == null) throw new ArgumentNullException(nameof(chequeCommonData));
            if (cashChequeData == null) throw new ArgumentNullException(nameof(cashChequeData));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (vatInvoiceParameters == null) throw new ArgumentNullException(nameof(vatInvoiceParameters));

            var context = new ConvertContext();
            return new VatInvoice(context, context.Convert(chequeCommonData),context.Convert(cashChequeData), order, vatInvoiceParameters, vatInvoiceItems, vatPayments);
        }
    }
} 

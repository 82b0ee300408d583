/*
 * Declares creation, saving and numbering of VAT invoices, along with flags for printing,
 * e-invoicing and showing organization details. CreateVatInvoice and CreateDetailedVatInvoice
 * return invoice objects. SaveVatInvoice returns nothing and works against an order builder
 * together with a lock token. GetDocumentNumberAndTime returns a number and time pair and accepts
 * an optional document time.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
    public interface IVatInvoiceService
    {
        VatInvoice CreateVatInvoice(
            string number,
            DateTime documentTime,
            Guid customerId,
            IEnumerable<ConsolidatedVatInvoiceItem> items,
            int cashRegisterNumber,
            int sessionNumber,
            int orderNumber,
            string fiscalChequeNumber,
            string fiscalRegisterNumber);

        /// <summary>
        /// The detailed form adds its own id, the order id, a payments map from Guid to a decimal
        /// amount, the fpm and isSplitVat flags, and PaCompanyDetails.
        /// </summary>
        DetailedVatInvoice CreateDetailedVatInvoice(
            Guid id,
            string number,
            DateTime documentTime,
            Guid customerId,
            IEnumerable<DetailedVatInvoiceItem> items,
            int cashRegisterNumber,
            int sessionNumber,
            int orderNumber,
            string fiscalChequeNumber,
            string fiscalRegisterNumber,
            Guid orderId,
            bool fpm,
            IDictionary<Guid, decimal> payments,
            PaCompanyDetails paCompanyDetails,
            bool isSplitVat);

        /// <summary>
        /// Takes consolidated items like CreateVatInvoice, plus an order builder, an
        /// ILockedObjectsToken and an isEInvoice flag.
        /// </summary>
        void SaveVatInvoice(
            IBaseOrderBuilder orderBuilder,
            string number,
            DateTime documentTime,
            Guid customerId,
            IEnumerable<ConsolidatedVatInvoiceItem> items,
            int cashRegisterNumber,
            int sessionNumber,
            int orderNumber,
            string fiscalChequeNumber,
            string fiscalRegisterNumber,
            bool isEInvoice,
            ILockedObjectsToken token);

        (string number, DateTime time) GetDocumentNumberAndTime(
            int orderNumber,
            ICafeSession cafeSession,
            DateTime? documentTime = null);

        string GetVatInvoiceNumberTemplate();

        /// <summary>
        /// Takes a required DateTime, unlike GetDocumentNumberAndTime, and returns a single string.
        /// </summary>
        string GetDocumentNumberAndTimeWithInvoiceNumberTemplate(
            int orderNumber,
            ICafeSession cafeSession,
            DateTime dateTime);

        bool IsNeedPrintVatInvoice { get; }

        bool IsEInvoiceEnabled { get; }
        /// <summary>
        /// Is true only when exactly one e-invoice handler is set, not merely when at least one is.
        /// </summary>
        bool HasExactlyOneEInvoiceHandlerSet { get; }

        bool IsNeedPrintDetailedVatInvoice { get; }
        bool IsNeedShowOrganizationDetails { get; }
        bool IsNeedShowOrganizationDetailsOnly { get; }
    }
}

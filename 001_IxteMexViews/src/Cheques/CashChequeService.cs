/*
 * Builds XML markup for cash register cheques by passing each request to ChequeTemplates together
 * with a flag that selects report rendering. The public parameterless constructor leaves that flag
 * false, while ReportCashChequeService sets it to true through the protected constructor, so the
 * same methods serve both modes. Prepay and prepay-return cheques share one template call and
 * differ only in a boolean argument. Receipt and addition markup reject null required arguments
 * before delegating.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;

namespace IxteMex.Views.Cheques
{
    public class CashChequeService : ICashChequeService
    {
        /// <summary>
        /// Set only in a constructor and passed unchanged into every template call; it is false
        /// unless the protected constructor sets it.
        /// </summary>
        private readonly bool isForReport;

        public CashChequeService() { }
        protected CashChequeService(bool isForReport)
        {
            this.isForReport = isForReport;
        }

        #region ICashChequeService Members

        public XElement GetPayInOutMarkup(ICashRegister cashRegister, IPayInOutEvent evt)
        {
            return ChequeTemplates.GetPayInOutChequeMarkup(isForReport, cashRegister, evt);
        }

        public XElement GetPrepayReturnCheque(DateTime date, IUser cashier, ICashRegister cashRegister, IBaseOrder order, IReadOnlyCollection<(decimal Sum, IPaymentType PaymentType, CurrencyInfo Currency, string RegionalCardNumber)> prepays)
        {
            // The literal true marks the cheque as a return; GetPrepayCheque makes the same call
            // with false.
            return ChequeTemplates.GetPrepayChequeMarkup(isForReport, cashier, cashRegister, true, date, order, prepays);
        }

        public XElement GetPrepayCheque(DateTime date, IUser cashier, ICashRegister cashRegister, IBaseOrder order, IReadOnlyCollection<(decimal Sum, IPaymentType PaymentType, CurrencyInfo Currency, string RegionalCardNumber)> prepays)
        {
            return ChequeTemplates.GetPrepayChequeMarkup(isForReport, cashier, cashRegister, false, date, order, prepays);
        }

        public XElement GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, bool fullCheque, ICashRegister cashRegister, IOrderPrices orderPrices)
        {
            // Only chequeTask and chequeExtensions are checked here; cashRegister and orderPrices
            // are passed through as given, even if null.
            if (chequeTask == null) throw new ArgumentNullException("chequeTask");
            if (chequeExtensions == null) throw new ArgumentNullException("chequeExtensions");

            return ChequeTemplates.GetReceiptChequeMarkup(chequeTask, chequeExtensions, fullCheque, isForReport, cashRegister, orderPrices);
        }

        public XElement GetCashRegisterChequeAdditionMarkup(IBaseOrder order, ChequeTask chequeTask, ICashRegister cashRegister, OrganizationDetailsInfo organizationDetails)
        {
            if (order == null) throw new ArgumentNullException("order");
            if (chequeTask == null) throw new ArgumentNullException("chequeTask");

            return ChequeTemplates.GetCashRegisterChequeAdditionMarkup(order, chequeTask, isForReport, cashRegister, organizationDetails);
        }

        /// <summary>
        /// Asks ChequeTemplates directly and does not depend on isForReport.
        /// </summary>
        public bool HasCashRegisterChequeAdditionMarkup()
        {
            return ChequeTemplates.HasCashRegisterChequeAdditionMarkup();
        }

        #endregion
    }

    public sealed class ReportCashChequeService : CashChequeService, IReportCashChequeService
    {
        /// <summary>
        /// Passing true makes every inherited method request report-mode markup.
        /// </summary>
        public ReportCashChequeService() : base(true) { }
    }
}

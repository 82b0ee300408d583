/*
 * Implements the cash cheque service by handing each request to the static ChequeTemplates methods
 * and adding its own isForReport flag wherever the template call accepts one. The public
 * parameterless constructor leaves the flag false, and the protected constructor lets a subclass
 * such as ReportCashChequeService set it to true. Some methods validate their arguments with
 * Check.Arg before delegating. The two Has methods take no arguments and simply forward to
 * ChequeTemplates.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Cheques;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using ChequeTask = Brarovo.Data.ChequeTask;
using Ffd11CorrectionTask = Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Common;
using Brarovo.CashServer.Services;

namespace Brarovo.CashServer.Cheques
{
	/// <summary>
	/// Реализация сервиса печати кассовых чеков.
	/// </summary>
	public class CashChequeService : ICashChequeService
	{
		/// <summary>
		/// Set once at construction and never changed afterwards, so one instance always produces
		/// either report or non-report markup.
		/// </summary>
		private readonly bool isForReport;

		/// <inheritdoc />
		public CashChequeService()
		{
		}

		/// <summary>
		/// Реализация сервиса печати кассовых чеков.
		/// </summary>
		/// <param name="isForReport">Кассовые чеки печатаются для отчетов</param>
		protected CashChequeService(bool isForReport)
		{
			this.isForReport = isForReport;
		}

		/// <inheritdoc />
		public XElement GetPayInOutMarkup(ICashRegister cashRegister, IPayInOutEvent evt)
		{
			return ChequeTemplates.GetPayInOutChequeMarkup(isForReport, cashRegister, evt);
		}

		/// <summary>
		/// Кассовый чек возврата предоплаты
		/// </summary>
		public XElement GetPrepayReturnCheque(System.DateTime date, IUser cashier, ICashRegister cashRegister,
			IBaseOrder order, IReadOnlyCollection<(decimal Sum, IPaymentType PaymentType, CurrencyInfo Currency, string? RRNCode)> prepays)
		{
			// This method and GetPrepayCheque differ only in the boolean passed here: true marks
			// the prepayment as returned, and false marks it as taken.
			return ChequeTemplates.GetPrepayChequeMarkup(isForReport, cashier, cashRegister, true, date, order, prepays);
		}

		/// <summary>
		/// Кассовый чек предоплаты
		/// </summary>
		public XElement GetPrepayCheque(System.DateTime date, IUser cashier, ICashRegister cashRegister, IBaseOrder order, 
			IReadOnlyCollection<(decimal Sum, IPaymentType PaymentType, CurrencyInfo Currency, string? RRNCode)> prepays)
		{
			return ChequeTemplates.GetPrepayChequeMarkup(isForReport, cashier, cashRegister, false, date, order, prepays);
		}

		public XElement GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, bool fullCheque, ICashRegister cashRegister,
			IOrderPrices orderPrices, IOrderTaxes orderTaxes)
		{
			// Only chequeTask and chequeExtensions are checked here; cashRegister, orderPrices and
			// orderTaxes reach the template unchecked.
			Check.Arg(chequeTask, nameof(chequeTask));
			Check.Arg(chequeExtensions, nameof(chequeExtensions));

			return ChequeTemplates.GetReceiptChequeMarkup(chequeTask, chequeExtensions, fullCheque, isForReport, cashRegister,
				orderPrices, orderTaxes);
		}

		/// <summary>
		/// Unlike GetReceiptMarkup, the result is declared nullable, so callers must handle a null
		/// return. Here order and chequeTask are checked, but cashRegister and organizationDetails
		/// are not.
		/// </summary>
		public XElement? GetCashRegisterChequeAdditionMarkup(IBaseOrder order, ChequeTask chequeTask, ICashRegister cashRegister, OrganizationDetailsInfo organizationDetails)
		{
			Check.Arg(order, nameof(order));
			Check.Arg(chequeTask, nameof(chequeTask));

			return ChequeTemplates.GetCashRegisterChequeAdditionMarkup(order, chequeTask, isForReport, cashRegister, organizationDetails);
		}

		/// <summary>
		/// In this method cashRegister is checked along with the task, while organizationDetails is
		/// passed on unchecked.
		/// </summary>
		public XElement? GetCashRegisterCorrectionChequeAdditionMarkup(Ffd11CorrectionTask correctionTask, ICashRegister cashRegister, OrganizationDetailsInfo organizationDetails)
		{
			Check.Arg(correctionTask, nameof(correctionTask));
			Check.Arg(cashRegister, nameof(cashRegister));

			return ChequeTemplates.GetCashRegisterCorrectionChequeAdditionMarkup(correctionTask, isForReport, cashRegister, organizationDetails);
		}

		public bool HasCashRegisterChequeAdditionMarkup()
		{
			return ChequeTemplates.HasCashRegisterChequeAdditionMarkup();
		}

		public bool HasCashRegisterCorrectionChequeAdditionMarkup()
		{
			return ChequeTemplates.HasCashRegisterCorrectionChequeAdditionMarkup();
		}
	}
}

/*
 * Declares the operations a cash-register service offers over an ICashRegister: polling and
 * status, cheque printing and returns, Z-reports, drawer control, fiscal corrections, pay-in and
 * pay-out, payment-sum arithmetic and binding a cashier. ChequeTask ties the cheque methods
 * together. CreateChequeTask and CreateReceiptChequeTask build one. PrintCheque hands one back
 * through an out parameter, paired with CashRegisterChequeExtensions.
 * PrintDelayedReceiptChequeIfRequired, PrintReturnChequeForFiscalizedBeforePaymentOrder,
 * GetBillNumber and CreateFfd11CorrectionTask take one in. Most device operations return
 * AgentPostResult, and many accept an Action<string> callback for progress text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.BraratroCard51.DeliveryOrders;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using AgentMessage = Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessage;
using ZReportTask = Brarovo.CashServer.Services.Data.AgentTasks.ZReportTask;
using PayInTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;
using OpenSessionTask = Brarovo.CashServer.Services.Data.AgentTasks.OpenSessionTask;
using GetFiscalTagsTask = Brarovo.CashServer.Services.Data.AgentTasks.GetFiscalTagsTask;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using DirectIoTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask;
using AutosearchDeviceSettingsTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.AutosearchDeviceSettingsTask;
using ConfigureDeviceSettingsTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ConfigureDeviceSettingsTask;
using CheckFfd12MarkingTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask;
using Ffd10CorrectionTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.Ffd10CorrectionTask;
using ChequeTask = Brarovo.Data.ChequeTask;
using Ffd11CorrectionTask = Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Extends IDisposable, so whoever creates an implementation must dispose it when finished.
	/// </summary>
	public interface ICashRegisterService : IDisposable
    {
		/// <summary>
		/// The result argument defaults to null, so a status sync can be requested without an
		/// earlier CashRegisterResult.
		/// </summary>
		void SynchronizeStatus(ICashRegister cashRegister, CashRegisterResult result = null);
		/// <summary>
		/// StartPoll and StopPoll take no register, so they act on the service as a whole rather
		/// than on one device.
		/// </summary>
		void StartPoll();
		void StopPoll();
		/// <summary>
		/// The return is nullable, so callers must handle a missing value; the
		/// GetCalculatedBookCash overloads return a plain decimal instead.
		/// </summary>
		decimal? GetRealBookCash(ICashRegister cashRegister);
		int GetSessionNumber(ICashRegister cashRegister);
		/// <summary>
		/// Returns void, so a caller learns nothing about whether a cheque was printed; a null
		/// nonCashChange means the close has no non-cash change pair.
		/// </summary>
		void PrintReceiptChequeIfRequired(ICashRegister cashRegister, IBaseOrderEntity order, IOrderCloseInfo closeInfo, IOrderPrices orderPrices,
			IOrderTaxes orderTaxes, Pair<IPaymentType, decimal>? nonCashChange, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, OrganizationDetailsInfo organizationDetails = null);
		/// <summary>
		/// The ChequeTask and CashRegisterChequeExtensions it takes are the same types PrintCheque
		/// produces through its out parameters.
		/// </summary>
		void PrintDelayedReceiptChequeIfRequired(ICashRegister cashRegister, IBaseOrderEntity order, ChequeTask chequetask, CashRegisterChequeExtensions chequeExtensions,
			IOrderCloseParameters closeParameters);
		/// <summary>
		/// Both out parameters must be assigned before a normal return. needOpenDrawer defaults to
		/// true, so a caller must pass false to avoid opening the drawer. The other trailing flags
		/// default to false and the trailing objects default to null.
		/// </summary>
		AgentPostResult PrintCheque(ICashRegister cashRegister, IBaseOrderEntity order, IOrderCloseInfo closeInfo, Pair<IPaymentType, decimal>? nonCashChange,
			ICashDrawer cashDrawer, bool needHideOnCashRegister, IOrderPrices orderPrices, IOrderTaxes orderTaxes,
			IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, ILockedObjectsToken token, CallerDeterminator determinator, bool suggestRepeatOnError,
			OperationType operationType, out ChequeTask chequeTask, out CashRegisterChequeExtensions chequeExtensions, Action<string> changeProgressBarMessage = null,
			OrganizationDetailsInfo organizationDetails = null, ChequeAdditionalInfo chequeAdditionalInfo = null, TaxationSystem taxationSystem = null, bool needOpenDrawer = true, bool isPaymentTypeFastReplacement = false, bool isNeedPrintEInvoiceCheque = false);
		/// <summary>
		/// Takes an existing ChequeTask and CashRegisterChequeExtensions instead of building them,
		/// so the caller must already hold the pair made for the original cheque.
		/// </summary>
		AgentPostResult PrintReturnChequeForFiscalizedBeforePaymentOrder(IBaseOrder order, ICashRegister cashRegister, ChequeTask chequeTask, IUser cashier,
			CashRegisterChequeExtensions chequeExtensions, ILockedObjectsToken token, IOrderPrices orderPrices, IOrderTaxes orderTaxes, CallerDeterminator determinator, OperationType operationType,
			Action<string> changeProgressBarMessage = null);
		/// <summary>
		/// The Z-report markup comes in as an XElement together with the cash remainder, so the
		/// caller prepares both before the call.
		/// </summary>
		AgentPostResult DoZReport(ICashRegister cashRegister, ZReportTask task, XElement zReportMarkup, IUser cashier, decimal cashRest, CallerDeterminator determinator, bool suggestRepeatOnError,
            Action<string> changeProgressBarMessage = null);
		/// <summary>
		/// ignoreSuspending defaults to false; only callers that pass true ask to bypass the
		/// suspended state.
		/// </summary>
		void OpenDrawer(ICashRegister cashRegister, ICashDrawer cashDrawer, bool ignoreSuspending = false, Action<string> changeProgressBarMessage = null);
		bool IsDrawerOpened(ICashRegister cashRegister, ICashDrawer externalCashDrawer);
		bool IsCashRegisterTapeSupported(ICashRegister cashRegister);
		/// <summary>
		/// The device-level task methods differ only in the task type they carry, and each returns
		/// an AgentPostResult for the caller to inspect.
		/// </summary>
		AgentPostResult DirectIo(ICashRegister cashRegister, DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage = null);
        AgentPostResult AutosearchSettings(ICashRegister cashRegister, AutosearchDeviceSettingsTask task, IUser cashier);
        AgentPostResult ConfigureSettings(ICashRegister cashRegister, ConfigureDeviceSettingsTask task, IUser cashier);
		AgentPostResult CheckFfd12Marking(ICashRegister cashRegister, CheckFfd12MarkingTask task, IUser cashier);
		AgentPostResult ProcessFfd10Correction(ICashRegister cashRegister, Ffd10CorrectionTask ffd10CorrectionTask, IUser cashier, Action<string> changeProgressBarMessage);
		/// <summary>
		/// The returned Ffd11CorrectionTask is the input type of ProcessFfd11Correction and
		/// DoFfd11Correction. The document date and sign are passed as strings, so any formatting
		/// is up to the caller.
		/// </summary>
		Ffd11CorrectionTask CreateFfd11CorrectionTask(ChequeTask chequeTask, IUser currentCashier, FfdDocumentType documentType, string documentDate, string documentSign, bool isOfdVersion12OrHigher, ICafeSession session);
		AgentPostResult ProcessFfd11Correction(ICashRegister cashRegister, Ffd11CorrectionTask ffd11CorrectionTask, IUser cashier, OperationType operationType,
			ILockedObjectsToken token, Action<string> changeProgressBarMessage);
        /// <summary>
        /// Same parameter list as ProcessFfd11Correction; nothing in this signature shows how the
        /// two differ.
        /// </summary>
        AgentPostResult DoFfd11Correction(ICashRegister cashRegister, Ffd11CorrectionTask correctionTask, IUser currentCashier, OperationType operationType,
            ILockedObjectsToken token, Action<string> changeProgressBarMessage);
		AgentPostResult GetDocumentFiscalTags(ICashRegister cashRegister, GetFiscalTagsTask getFiscalTagsTask, IUser cashier);
		IReadOnlyCollection<SupportedCommand> GetExtendedCommands(ICashRegister cashRegister);
		AgentPostResult GetQueryInfo(ICashRegister cashRegister);
        /// <summary>
        /// actualSum is an out value and is always assigned on a normal return. checkSumDeviation
        /// defaults to true, so the check runs unless the caller passes false.
        /// </summary>
        AgentPostResult DoPayIn(ICashRegister cashRegister, IUser cashier, ILongRunningOperationBuilder lroBuilder, PayInTask payInTask, Action<string> changeProgressBarMessage, out decimal actualSum, bool checkSumDeviation = true);
		/// <summary>
		/// Mirrors DoPayIn, but its default-true flag is checkSerialNumber rather than a
		/// sum-deviation check.
		/// </summary>
		AgentPostResult DoPayOut(ICashRegister cashRegister, IUser cashier, ILongRunningOperationBuilder lroBuilder, PayOutTask payOutTask, Action<string> changeProgressBarMessage, out decimal actualSum, bool checkSerialNumber = true);
        decimal GetCalculatedBookCash(ICashRegister cashRegister);
        /// <summary>
        /// Overload that also takes an ICashDrawerHolder; the one-argument form has no drawer
        /// holder to pass.
        /// </summary>
        decimal GetCalculatedBookCash(ICashRegister cashRegister, ICashDrawerHolder cashDrawerHolder);
		IPaymentTypeToRegisterIdMapping GetPaymentTypeToRegisterIdMapping(ICashRegister cashRegister, IPaymentType paymentType);
        /// <summary>
        /// saleToCancel is nullable, so a storno may name no sale to cancel. fiscalTags and
        /// chequeAdditionalInfo are required arguments here, unlike in PrintCheque.
        /// </summary>
        AgentPostResult Storno(ICashRegister cashRegister, IBaseOrder order, IOrderCloseInfo closeInfo, IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments,
			IUser cashier, bool needHideOnCashRegister, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
			ILockedObjectsToken token, Action<string> changeProgressBarMessage, ChequeAdditionalInfo chequeAdditionalInfo, IReadOnlyCollection<FiscalTag> fiscalTags, int? saleToCancel,
			CallerDeterminator determinator, bool suggestRepeatOnError,
			OrganizationDetailsInfo organizationDetails = null, bool isPaymentTypeFastReplacement = false, bool isNeedPrintEInvoiceCheque = false);
		/// <summary>
		/// Takes collections of prepay transactions and fiscal prepay ids, while PrintPrepayReturn
		/// takes a single transaction with a single id.
		/// </summary>
		AgentPostResult PrintPrepays(ICashRegister cashRegister, IBaseOrderBuilder order, IReadOnlyCollection<IOrderPrepayTransaction> transactions, IReadOnlyCollection<Guid> fiscalPrepayIds,
			IReadOnlyCollection<IPaymentItem> discountPrepays, IUser cashier, Action<string> changeProgressBarMessage, ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem taxationSystem,
			OrganizationDetailsInfo organizationDetails, Guid? guestId, bool preferDetailed, IReadOnlyCollection<IAppliedDiscountItem> discounts,
			IOrderPrices orderPrices, IOrderTaxes orderTaxes, ILockedObjectsToken token, CallerDeterminator determinator, bool suggestRepeatOnError);
		/// <summary>
		/// Adds fiscalTags and a nullable saleToCancel compared with PrintPrepays, matching the
		/// inputs Storno uses for returns.
		/// </summary>
		AgentPostResult PrintPrepayReturn(ICashRegister cashRegister, IBaseOrderBuilder order, IOrderPrepayTransaction transaction, Guid fiscalPrepayId,
			IReadOnlyCollection<IPaymentItem> discountPrepays, IUser cashier, Action<string> changeProgressBarMessage, ChequeAdditionalInfo chequeAdditionalInfo,
			IReadOnlyCollection<FiscalTag> fiscalTags, TaxationSystem taxationSystem, Guid? guestId, bool preferDetailed, IReadOnlyCollection<IAppliedDiscountItem> discounts,
			IOrderPrices orderPrices, IOrderTaxes orderTaxes, int? saleToCancel, ILockedObjectsToken token, CallerDeterminator determinator, bool suggestRepeatOnError);
		void LogInternalCashDrawerResult(ICashDrawer cashDrawer, AgentPostResult result, AgentMessage task);
		/// <summary>
		/// The storno flag and saleToCancel let one builder produce both sale and return cheque
		/// tasks.
		/// </summary>
		ChequeTask CreateChequeTask(ICashRegister cashRegister, IBaseOrder order, IOrderCloseInfo closeInfo, IReadOnlyCollection<IOrderPaymentCloseParameters> receiptPayments,
			bool storno, int? saleToCancel, IUser cashier, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, ChequeAdditionalInfo chequeAdditionalInfo,
			OrganizationDetailsInfo organizationDetails = null, bool isPaymentTypeFastReplacement = false, bool isNeedPrintEInvoiceCheque = false);
		/// <summary>
		/// Builds the receipt form of a cheque task; fullCheque and nonCashChange are inputs here
		/// that CreateChequeTask does not take.
		/// </summary>
		ChequeTask CreateReceiptChequeTask(ICashRegister cashRegister, IBaseOrder order, IOrderCloseInfo closeInfo, IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments,
			bool storno, bool fullCheque, Pair<IPaymentType, decimal>? nonCashChange, IUser cashier, IOrderPrices orderPrices, IOrderTaxes orderTaxes,
			IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts, OrganizationDetailsInfo organizationDetails = null);
		/// <summary>
		/// Both checks take the order, payments, register, prices, discounts and taxes; only
		/// NeedPrintFiscalCheque also takes the close info.
		/// </summary>
		bool NeedPrintFiscalCheque(IBaseOrder baseOrder, IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments, ICashRegister cashRegister,
			IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderTaxes orderTaxes, IOrderCloseInfo closeInfo);
		bool HasPositiveFiscalPayments(IBaseOrder order, IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments, ICashRegister cashRegister,
			IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderTaxes orderTaxes);
		/// <summary>
		/// Three lookups from a register: the name as a string, a Try form and a plain form, both
		/// returning IPointOfSale.
		/// </summary>
		string GetPointOfSaleNameByCashRegister(ICashRegister cashRegister);
		IPointOfSale TryGetPointOfSaleByCashRegister(ICashRegister cashRegister);
		IPointOfSale GetPointOfSaleByCashRegister(ICashRegister cashRegister);
		void ProcessChequeAdditionalInfo(decimal orderSum, ChequeAdditionalInfo chequeAdditionalInfo, ICashRegister cashRegister, IUser cashier, CashRegisterResult cashRegisterResult);
		void ProcessVirtualCrChequeAdditionalInfo(ICashRegister cashRegister, ChequeAdditionalInfo chequeAdditionalInfo, XElement chequeMarkup, ChequeTask doChequeTask);
		/// <summary>
		/// One overload takes an explicit user; the other takes only a flag about who opened the
		/// cafe session.
		/// </summary>
		void SetCashier(ICashRegister cashRegister, IUser user);
		void SetCashier(ICashRegister cashRegister, bool isEmployeeOpenedCafeSession);
		/// <summary>
		/// The cashier can be looked up either from a cafe session or from a register.
		/// </summary>
		IUser TryGetCashier(ICafeSession cafeSession);
		IUser TryGetCashier(ICashRegister cashRegister);
        void PrintBillOnCashRegisterAsync(IBaseOrder order, IUser currentUser, bool reprintBill, bool storno);
        /// <summary>
        /// The pair keeps the outcome status apart from the number; the number is nullable, so it
        /// can be absent even when a status is returned.
        /// </summary>
        Pair<GetBillNumberResult, int?> GetBillNumber(ICashRegister device, ChequeTask chequeTask, Action<string> changeProgressBarMessage);
		/// <summary>
		/// The save and lookup pair share the same key shape, a session id plus an array of
		/// transaction ids. The lookup returns a nullable int, so a caller must handle the case
		/// where no number was found.
		/// </summary>
		void SaveCashRegisterResultData(Guid sessionId, Guid[] transactionsId, int number);
		int? TryGetCashRegisterResultData(Guid sessionId, Guid[] transactionsId);
		/// <summary>
		/// Nullable, so callers must handle a register time that cannot be read.
		/// </summary>
		DateTime? GetCashRegisterTime(ICashRegister cashRegister);
		/// <summary>
		/// ukraineChequeSales is keyed by Guid and, like counteragent, defaults to null, so most
		/// callers omit them.
		/// </summary>
		AgentPostResult StornoProducts(OrderIdAndNum currentOrderInfo, OrderIdAndNum groupOrderInfo, ICafeSession session, IPaymentType paymentType, IRestaurantSection section,
			IReadOnlyCollection<ReturnProductData> products, IUser cashier, IAuthData authData, IRemovalType removalType, IOrderType orderType, ChequeAdditionalInfo chequeAdditionalInfo,
			IReadOnlyCollection<FiscalTag> fiscalTags, bool withWriteoff, IConfigurablePaymentType documentPaymentType, TaxationSystem taxationSystem, OrganizationDetailsInfo organizationDetails,
			string comment, string originName, Action<string> changeProgressBarMessage,
			CallerDeterminator determinator, bool suggestRepeatOnError, IDictionary<Guid, UkraineChequeSaleData> ukraineChequeSales = null, IUser counteragent = null);
		AgentPostResult FfdBuyProducts(ICafeSession session, IPaymentType paymentType, IReadOnlyCollection<ReturnProductData> products, IUser cashier, IAuthData authData,
			ChequeAdditionalInfo chequeAdditionalInfo, TaxationSystem taxationSystem, OrganizationDetailsInfo organizationDetails, FfdDocumentType documentType, Action<string> changeProgressBarMessage,
			CallerDeterminator determinator, bool suggestRepeatOnError);
		/// <summary>
		/// A property on the service, not per register, so it does not vary with the ICashRegister
		/// passed to other members.
		/// </summary>
		bool IsStornoSupported { get; }
	    AgentPostResult GetCashRegisterData(ICashRegister device, IUser cashier);
	    AgentPostResult GetCashRegisterStatus(ICashRegister device, IUser cashier, IReadOnlyCollection<CashRegisterStatusField> statusFields);
	    AgentPostResult OpenSession(ICashRegister device, OpenSessionTask task, IUser cashier);

		/// <summary>
		/// printChange and storno both default to false; changeSum is required even when no change
		/// is due.
		/// </summary>
		decimal GetCashPaymentSum(IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments, decimal changeSum, bool printChange = false, bool storno = false);
		decimal GetCardPaymentSum(IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments, bool isOfdSupported);
		decimal GetPrepaymentSum(IBaseOrder order);
		decimal GetCreditPaymentSum(IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments);
		decimal GetConsiderationPaymentSum(IReadOnlyCollection<IOrderPaymentCloseParameters> chequePayments);

		/// <summary>
		/// Takes no arguments, so it acts on state held by the service itself.
		/// </summary>
		void InitVatInvoiceCounterReset();
	}
}

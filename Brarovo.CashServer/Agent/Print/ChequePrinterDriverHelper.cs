/*
 * Routes cash register operations to one of three printer bridges and wraps the device service
 * hooks that run before and after those operations. The operations are cheques, X and Z reports,
 * sessions, pay-ins and pay-outs, the drawer, the customer display, corrections and status
 * queries. GetChequePrinterBridge picks the bridge on every call from the register's virtual flag,
 * its agent id compared with the configured one, and its external flag, unless
 * TestChequePrinterBridge is set. The Before hooks for cheques and FFD 1.1 corrections hand back
 * either the task the device service changed or the caller's original task. DoCheque also computes
 * per-sale VAT sums when the device reported none. The e-invoice methods decide whether an order
 * already has an invoice number; if not, they build one from a template, attach invoice parameters
 * to the order and save it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.EInvoices;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Users;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.UI;
using IxteMex.Localization.Resources;
using ChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;
using Ffd11CorrectionTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.Ffd11CorrectionTask;
using AutosearchDeviceSettingsTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.AutosearchDeviceSettingsTask;
using CheckFfd12MarkingTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CheckFfd12MarkingTask;
using ConfigureDeviceSettingsTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ConfigureDeviceSettingsTask;
using DirectIoTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.DirectIoTask;
using Ffd10CorrectionTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.Ffd10CorrectionTask;
using GetFiscalTagsTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.GetFiscalTagsTask;
using OpenSessionTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.OpenSessionTask;
using PayInTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.PayOutTask;
using XReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.XReportTask;
using ZReportTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ZReportTask;
using BillTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.BillTask;
using CustomerDisplayIdleTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CustomerDisplayIdleTask;
using CustomerDisplayTextTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.CustomerDisplayTextTask;
using GetCashRegisterStatusTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.GetCashRegisterStatusTask;

namespace Brarovo.CashServer.Agent.Print
{
    /// <summary>
    /// Holds no state besides the shared bridge fields, and reads configuration and services
    /// through ServiceFactory.Instance on each call.
    /// </summary>
    public static class ChequePrinterDriverHelper
    {
        /// <summary>
        /// Bridge instances are created lazily by the first GetChequePrinterBridge call that gets
        /// past the test override, then shared by every later call for every register.
        /// </summary>
        private static IChequePrinterBridge virtualChequePrinterBridge;
        private static IChequePrinterBridge realChequePrinterBridge;
        private static IChequePrinterBridge externalDeviceChequePrinterBridge;

        /// <summary>
        /// When non-null, this bridge is returned for every cash register ahead of all other
        /// routing, after the null and type checks.
        /// </summary>
        public static IChequePrinterBridge TestChequePrinterBridge;

        private static IChequePrinterBridge GetChequePrinterBridge(IAgentDevice device)
        {
            if (device == null)
            {
                // should never get here
                throw new ArgumentNullException(nameof(device));
            }

            // Only cash registers are routed; any other IAgentDevice gets NotSupportedException.
            var cashRegister = device as ICashRegister;
            if (cashRegister == null)
            {
                throw new NotSupportedException();
            }

            // The override is checked before the lazy creation below, so while it is set none of
            // the three shared bridges is built.
            if (TestChequePrinterBridge != null)
            {
                return TestChequePrinterBridge;
            }

            // All three bridges are built together on the first routed call, even though a given
            // register only ever takes one of them.
            if (virtualChequePrinterBridge == null)
            {
                virtualChequePrinterBridge = new VirtualChequePrinterBridge();
            }

            if (realChequePrinterBridge == null)
            {
                realChequePrinterBridge = new AgentChequePrinterBridge();
            }

            if (externalDeviceChequePrinterBridge == null)
            {
                externalDeviceChequePrinterBridge = new ExternalDeviceChequePrinterBridge();
            }

            // Order matters: a virtual register takes the virtual bridge whatever its agent id or
            // external flag.
            if (cashRegister.IsVirtual())
            {
                return virtualChequePrinterBridge;
            }

            // A register belonging to a different agent than this server's configured AgentId goes
            // to the agent bridge even when it is marked external.
            if (cashRegister.AgentId != ServiceFactory.Instance.Config.CashServerConfig.AgentId)
            {
                return realChequePrinterBridge;
            }

            if (!cashRegister.IsExternal)
            {
                return realChequePrinterBridge;
            }

            // Reached only by a non-virtual, external register whose AgentId equals the configured
            // AgentId.
            return externalDeviceChequePrinterBridge;
        }

        public static AgentPostResult GetCashRegisterInfo(this ICashRegister device)
        {
            return GetChequePrinterBridge(device).GetCashRegisterData(device);
        }

        public static AgentPostResult DoCheque(this ICashRegister device, ChequeTask chequeTask, ChequeAdditionalInfo chequeAdditionalInfo, CashRegisterChequeExtensions chequeExtensions,
            IOrderPrices orderPrices, IOrderTaxes orderTaxes, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // The cheque text is put on the task before the bridge sees it; the cast throws
            // InvalidCastException if the register's driver is not a ChequePrinterDriver.
            CashRegisterService.SetChequeText(chequeTask, chequeExtensions, device, (ChequePrinterDriver)device.Driver);
            // The bridge result is post-processed, so a cash register result without VAT
            // totalizers leaves here with totalizers computed from the task's sales.
            return FillVatSumsIfRequired(GetChequePrinterBridge(device).DoCheque(device, chequeTask, chequeExtensions, chequeAdditionalInfo, orderPrices, orderTaxes, token, changeProgressBarMessage), chequeTask);
        }

        /// <summary>
        /// Fills ChequeVatTotalizers from the cheque task's sales when the device returned a
        /// CashRegisterResult with no totalizers, and leaves any other result as it is.
        /// </summary>
        private static AgentPostResult FillVatSumsIfRequired(this AgentPostResult result, ChequeTask chequeTask)
        {
            // Other result types pass through untouched.
            if (!(result is CashRegisterResult))
            {
                return result;
            }

            var oldResult = (CashRegisterResult)result;
            // Totalizers reported by the device win; a true flag with an empty list still falls
            // through and gets filled.
            if (oldResult.HaveChequeVatTotalizers && oldResult.ChequeVatTotalizers.Count > 0)
            {
                return result;
            }

            // Storno cheques yield negative tax amounts: a storno sale with Sum 120 and Nds 20
            // passes -120 and 20 to GetVatSum.
            var sign = chequeTask.Storno ? -1 : 1;

            oldResult.HaveChequeVatTotalizers = true;
            // Clearing covers a false flag with leftover entries, so the result ends up with
            // exactly one entry per sale.
            oldResult.ChequeVatTotalizers.Clear();

            // Entries are per sale, not grouped by tax; a null Sum or Nds counts as 0, and only
            // the tax amount is set while the taxable sum is marked absent.
            oldResult.ChequeVatTotalizers.AddRange(chequeTask.Sales.Select(sale => new CashRegisterVatData
            {
                TaxId = sale.TaxId,
                IsTaxable = sale.IsTaxable,
                IsCalculated = false,
                TaxPercent = sale.Nds ?? 0,
                HaveTaxAmount = true,
                TaxAmount = MoneyUtils.GetVatSum(sign * (sale.Sum ?? 0), sale.Nds ?? 0),
                HaveTaxableSum = false,
                TaxableSum = 0.0m
            }));

            // The same result object is returned, changed in place.
            return oldResult;
        }

        public static ChequeTask BeforeDoCheque(this ICashRegister device, ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, Action<string> changeProgressBarMessage)
        {
            // The DTO is converted to the data-layer task so the device service can change it; on
            // true the changed task is converted back, otherwise the caller's original DTO is
            // returned and any changes are dropped.
            var task = chequeTask.ConvertFromDTO<Brarovo.Data.ChequeTask>();
            return ServiceFactory.Instance.Devices.BeforeDoChequeAction(task, device, chequeExtensions, changeProgressBarMessage) ? task.ConvertToDTO<ChequeTask>() : chequeTask;
        }

        public static void AfterDoCheque(this ICashRegister device, ChequeTask chequeTask, AgentPostResult result, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // The hook gets the converted task together with the bridge result and the lock token.
            ServiceFactory.Instance.Devices.AfterDoChequeAction(chequeTask.ConvertFromDTO<Brarovo.Data.ChequeTask>(), result, device, token, changeProgressBarMessage);
        }

        public static AgentPostResult DoZReport(ICashRegister device, ZReportTask task, XElement zReportMarkup, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return GetChequePrinterBridge(device).DoZReport(device, task, zReportMarkup, cashier, changeProgressBarMessage);
        }

        /// <summary>
        /// The cash rest goes to the Z report hook; this and the other Before and After wrappers do
        /// nothing but forward to the device service.
        /// </summary>
        public static void BeforeDoZReport(this ICashRegister device, decimal cashRest, IUser authUser, Action<string> changeProgressBarMessage)
        {
            ServiceFactory.Instance.Devices.BeforeZReport(device, cashRest, authUser, changeProgressBarMessage);
        }

        public static void AfterDoZReport(this ICashRegister device, AgentPostResult result, IUser authUser, Action<string> changeProgressBarMessage)
        {
            ServiceFactory.Instance.Devices.AfterZReport(device, result, authUser, changeProgressBarMessage);
        }

        public static AgentPostResult DoXReport(this ICashRegister device, XReportTask task, XElement xReportMarkup, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return GetChequePrinterBridge(device).DoXReport(device, task, xReportMarkup, cashier, changeProgressBarMessage);
        }

        public static AgentPostResult DoOpenSession(this ICashRegister device, OpenSessionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return GetChequePrinterBridge(device).DoOpenSession(device, task, cashier, changeProgressBarMessage);
        }

        public static void BeforeDoXReport(this ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage)
        {
            ServiceFactory.Instance.Devices.BeforeXReport(device, authUser, changeProgressBarMessage);
        }

        public static void AfterDoXReport(this ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            ServiceFactory.Instance.Devices.AfterXReport(device, result, changeProgressBarMessage);
        }

        public static AgentPostResult DoPayIn(this ICashRegister device, PayInTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return GetChequePrinterBridge(device).DoPayIn(device, task, cashier, changeProgressBarMessage);
        }

        /// <summary>
        /// The sum is passed by reference, so an amount changed by the device service reaches the
        /// caller's variable.
        /// </summary>
        public static void BeforeDoPayIn(this ICashRegister device, ref decimal sum, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
        {
            ServiceFactory.Instance.Devices.BeforePayIn(device, ref sum, isCloseSession, cashier, changeProgressBarMessage);
        }

        public static void AfterDoPayIn(this ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            ServiceFactory.Instance.Devices.AfterPayIn(device, sum, result, changeProgressBarMessage);
        }

        public static AgentPostResult DoPayOut(this ICashRegister device, PayOutTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return GetChequePrinterBridge(device).DoPayOut(device, task, cashier, changeProgressBarMessage);
        }

        public static void BeforeDoPayOut(this ICashRegister device, decimal cashSum, ref decimal sum, bool isCloseSession, IUser cashier, Action<string> changeProgressBarMessage)
        {
            // Here the service returns the adjusted amount, which overwrites the caller's sum;
            // cashSum is passed alongside it.
            sum = ServiceFactory.Instance.Devices.BeforePayOut(device, cashSum, sum, isCloseSession, cashier, changeProgressBarMessage);
        }

        public static void AfterDoPayOut(this ICashRegister device, decimal sum, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            ServiceFactory.Instance.Devices.AfterPayOut(device, sum, result, changeProgressBarMessage);
        }

        public static void OpenDrawer(ICashRegister device, ICashDrawer cashDrawer, Action<string> changeProgressBarMessage)
        {
            GetChequePrinterBridge(device).OpenDrawer(device, cashDrawer, changeProgressBarMessage);
        }

        public static void CustomerDisplayIdle(this ICashRegister device, int timeToIdleMillis)
        {
            // The idle task is built as an agent task keyed by device.Id and converted to the
            // front-agent message DTO that the bridge takes.
            GetChequePrinterBridge(device).CustomerDisplayIdle(device, new Services.Data.AgentTasks.CustomerDisplayIdleTask(device.Id, timeToIdleMillis).ConvertToDTO<CustomerDisplayIdleTask>());
        }

        public static void CustomerDisplayText(this ICashRegister device, int maxShowTimeMillis, string topLeft, string topRight, string bottomLeft, string bottomRight)
        {
            // The four text corners and the maximum show time travel together in one task, built
            // and converted the same way as the idle task.
            GetChequePrinterBridge(device).CustomerDisplayText(device, new Services.Data.AgentTasks.CustomerDisplayTextTask(device.Id, maxShowTimeMillis, topLeft, topRight, bottomLeft, bottomRight).ConvertToDTO<CustomerDisplayTextTask>());
        }

        public static bool IsDrawerOpened(ICashRegister device, ICashDrawer cashDrawer)
        {
            return GetChequePrinterBridge(device).IsDrawerOpened(device, cashDrawer);
        }

        public static bool IsCashRegisterTapeSupported(ICashRegister device)
        {
            return GetChequePrinterBridge(device).IsCashRegisterTapeSupported(device);
        }

        public static AgentPostResult DoBillCheque(this ICashRegister device, BillTask billTask, Action<string> changeProgressBarMessage)
        {
            return GetChequePrinterBridge(device).DoBillCheque(device, billTask, changeProgressBarMessage);
        }

        /// <summary>
        /// Like the other forwarding methods, this adds only bridge selection, so a register that
        /// is not an ICashRegister implementation surfaces as NotSupportedException.
        /// </summary>
        public static AgentPostResult DirectIo(ICashRegister device, DirectIoTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return GetChequePrinterBridge(device).DirectIo(device, task, cashier, changeProgressBarMessage);
        }

        public static AgentPostResult AutosearchSettings(ICashRegister device, AutosearchDeviceSettingsTask task, IUser cashier)
        {
            return GetChequePrinterBridge(device).AutosearchSettings(device, task, cashier);
        }

        public static AgentPostResult ConfigureSettings(ICashRegister device, ConfigureDeviceSettingsTask task, IUser cashier)
        {
            return GetChequePrinterBridge(device).ConfigureSettings(device, task, cashier);
        }

        public static AgentPostResult CheckFfd12Marking(ICashRegister device, CheckFfd12MarkingTask task, IUser cashier)
        {
            return GetChequePrinterBridge(device).CheckFfd12Marking(device, task, cashier);
        }

        public static AgentPostResult DoFfd10Correction(ICashRegister device, Ffd10CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return GetChequePrinterBridge(device).DoFfd10Correction(device, task, cashier, changeProgressBarMessage);
        }

        public static AgentPostResult DoFfd11Correction(ICashRegister device, Ffd11CorrectionTask task, IUser cashier, Action<string> changeProgressBarMessage)
        {
            return GetChequePrinterBridge(device).DoFfd11Correction(device, task, cashier, changeProgressBarMessage);
        }

        public static AgentPostResult GetDocumentFiscalTags(ICashRegister device, GetFiscalTagsTask task, IUser cashier)
        {
            return GetChequePrinterBridge(device).GetDocumentFiscalTags(device, task, cashier);
        }

        public static AgentPostResult GetCashRegisterData(this ICashRegister device, IUser cashier)
        {
            return GetChequePrinterBridge(device).GetCashRegisterData(device);
        }

        public static AgentPostResult GetCashRegisterStatus(this ICashRegister device, IUser cashier, IReadOnlyCollection<CashRegisterStatusField> statusFields, bool skipAutorun = true)
        {
            // The status task carries the cashier and the requested fields; skipAutorun defaults
            // to true and is passed through to the bridge.
            var task = new Services.Data.AgentTasks.GetCashRegisterStatusTask(device.Id, cashier, statusFields).ConvertToDTO<GetCashRegisterStatusTask>();
            return GetChequePrinterBridge(device).GetCashRegisterStatus(device, task, skipAutorun);
        }

        public static IReadOnlyCollection<SupportedCommand> GetExtendedCommands(ICashRegister device)
        {
            return GetChequePrinterBridge(device).GetExtendedCommands(device);
        }

        public static AgentPostResult GetQueryInfo(ICashRegister device)
        {
            return GetChequePrinterBridge(device).GetQueryInfo(device);
        }

        /// <summary>
        /// Returns true without setting BillNumber when no bill number is needed. It sets
        /// BillNumber only on success with a bill number that has a value, and returns false in every
        /// other case.
        /// </summary>
        public static bool SetBillNumber(ICashRegister device, ChequeTask chequeTask, Action<string> changeProgressBarMessage)
        {
            // GetBillNumber works on the data-layer task, so the DTO is converted first; the
            // number is then written to the caller's DTO, not to the converted copy.
            var result = ServiceFactory.Instance.CashRegister.GetBillNumber(device, chequeTask.ConvertFromDTO<Brarovo.Data.ChequeTask>(), changeProgressBarMessage);

            if (result.First == GetBillNumberResult.SuccessWithoutBillNumber)
            {
                return true;
            }

            if (result.First == GetBillNumberResult.SuccessWithBillNumber)
            {
                if (result.Second != null)
                {
                    chequeTask.BillNumber = result.Second.Value;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Decides whether the caller still has to obtain an e-invoice number. It returns true when
        /// nothing has to be created, with eInvoiceNumber set if the order already has one. It
        /// returns false only when invoice parameters exist with a null or empty Number, and those
        /// parameters come back in parameters. It throws when the order's invoice data contradicts
        /// its PaymentSplitMode.
        /// </summary>
        public static bool TryGetEInvoiceNumber(IBaseOrder order, out VatInvoiceParameters parameters, out string eInvoiceNumber)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            parameters = null;
            eInvoiceNumber = null;

            // Both license checks gate e-invoice numbering; with neither active, every order is
            // treated as needing no number.
            var isBulgarianModuleActive = ServiceFactory.Instance.License.IsBulgarianModuleActive(21071101);

            if (!isBulgarianModuleActive && !ServiceFactory.Instance.License.IsModulePresent(21057109)) // 21057109 = NonFiscalHumanReadableReceiptNumbering -> LibBrarovo fiscal cashserver
            {
                return true;
            }

            // Split-by-dish and split-by-price payments get no number here unless the
            // configuration enables splitting the order for that mode.
            var paymentSplitModeByDish = order.PaymentSplitMode == PaymentSplitMode.SplitByDish && !ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment;
            var paymentSplitModeByPrice = order.PaymentSplitMode == PaymentSplitMode.SplitByPrice && !ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment;

            if (paymentSplitModeByDish || paymentSplitModeByPrice)
            {
                return true;
            }

            var orderVatInvoiceInfo = order.VatInvoiceInfo;
            // An existing order-level invoice is valid only with whole-order payment; its number
            // is returned as is, even when that number is null.
            if (orderVatInvoiceInfo is null == false)
            {
                if (order.PaymentSplitMode != PaymentSplitMode.WholeOrder)
                {
                    throw new Exception($"Order.{nameof(order.VatInvoiceInfo)} must be null with split mode {order.PaymentSplitMode}");
                }

                eInvoiceNumber = orderVatInvoiceInfo.Number;
                return true;
            }

            var detailedVatInvoiceInfo = order.DetailedVatInvoiceInfo;
            // Per-payment invoice info is allowed only with a split payment and must hold exactly
            // one entry, whose number is returned.
            if (detailedVatInvoiceInfo?.Count > 0)
            {
                if (order.PaymentSplitMode == PaymentSplitMode.WholeOrder)
                {
                    throw new Exception($"{nameof(order.DetailedVatInvoiceInfo)} can not contain elements without split payment.");
                }

                if (order.DetailedVatInvoiceInfo.Count > 1)
                {
                    throw new Exception($"{nameof(order.DetailedVatInvoiceInfo)} cannot contain {order.DetailedVatInvoiceInfo.Count} elements.");
                }

                eInvoiceNumber = order.DetailedVatInvoiceInfo.First().Value.Number;
                return true;
            }

            // Order-level parameters are taken first and checked against the split mode; the
            // single per-payment entry is used only when they are null, and having both set is an
            // error.
            parameters = order.VatInvoiceParameters;

            if (parameters != null && order.PaymentSplitMode != PaymentSplitMode.WholeOrder)
            {
                throw new Exception($"{nameof(order.VatInvoiceInfo)} must be null with split mode {order.PaymentSplitMode}");
            }

            if (order.DetailedVatInvoiceParameters?.Count > 0)
            {
                if (order.PaymentSplitMode == PaymentSplitMode.WholeOrder)
                {
                    throw new Exception($"{nameof(order.DetailedVatInvoiceParameters)} can not contain elements without split payment.");
                }

                if (order.DetailedVatInvoiceParameters.Count > 1)
                {
                    throw new Exception($"{nameof(order.DetailedVatInvoiceParameters)} cannot contain {order.DetailedVatInvoiceParameters.Count} elements.");
                }

                if (parameters != null)
                {
                    throw new Exception($"{nameof(order.VatInvoiceParameters)} and {nameof(order.DetailedVatInvoiceParameters)} cannot be both assigned.");
                }

                parameters = order.DetailedVatInvoiceParameters.First().Value;
            }

            // No parameters at either level means there is nothing to number.
            if (parameters is null)
            {
                return true;
            }

            // Parameters that already carry a number need no new one.
            if (!String.IsNullOrEmpty(parameters.Number))
            {
                eInvoiceNumber = parameters.Number;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the order's e-invoice number, creating one when TryGetEInvoiceNumber reports
        /// that one is needed. On the creation path it rebuilds the order from the stored entity
        /// with the parameters attached, saves it under the lock token, and points the caller's
        /// order reference at the rebuilt order. It returns null when neither license is active,
        /// when an existing number is null, or when the notification path fails; in the last case
        /// apiErrorMessage holds the reason.
        /// </summary>
        public static string GetOrCreateEInvoiceNumberAndUpdateOrder(ICashRegister device, ILockedObjectsToken token, ref IBaseOrderEntity order, out string apiErrorMessage, ILog log, Action<string> changeProgressBarMessage = null)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (token == null)
            {
                throw new ArgumentNullException(nameof(token));
            }

            apiErrorMessage = null;

            var isBulgarianModuleActive = ServiceFactory.Instance.License.IsBulgarianModuleActive(21071101);
            if (!isBulgarianModuleActive && !ServiceFactory.Instance.License.IsModulePresent(21057109)) // 21057109 = NonFiscalHumanReadableReceiptNumbering -> LibBrarovo fiscal cashserver
            {
                return null;
            }

            // A cafe session for the register is required before any numbering, because the number
            // template below is built from it.
            var cafeSession = ServiceFactory.Instance.CafeSessions[device];
            if (cafeSession == null)
            {
                throw new InvalidOperationException($"{nameof(cafeSession)} for cash register {device.Name} number {device.Number} is null.");
            }

            // When no number has to be created, the order is neither rebuilt nor saved.
            if (TryGetEInvoiceNumber(order, out var parameters, out var eInvoiceNumber))
            {
                return eInvoiceNumber;
            }

            // TryGetEInvoiceNumber returns false only with non-null parameters; this check
            // enforces that contract.
            if (parameters is null)
            {
                throw new InvalidOperationException($"{nameof(parameters)} cannot be null with result of {nameof(TryGetEInvoiceNumber)} is false.");
            }

            // One timestamp feeds the parameters' document time, the number template and, on
            // success, the numbered parameters, so all three agree.
            var documentTime = DateTime.Now;

            // The builder starts from the entity looked up by order.Id, not from the passed
            // object, so the saved order is the stored state plus the changes below.
            var orderBuilder = ServiceFactory.Instance.FrontEntities.Get<IBaseOrderEntity>(order.Id).CreateBuilder();

            parameters.InitializeDocumentTime(documentTime);
            // With whole-order payment the parameters become the order-level VatInvoiceParameters.
            // With a split mode whose split-order setting is on, they replace the value of the
            // single per-payment entry and keep its key. Otherwise the builder's invoice
            // parameters are left unchanged.
            if (orderBuilder.PaymentSplitMode == PaymentSplitMode.WholeOrder)
            {
                orderBuilder.VatInvoiceParameters = parameters;
            }
            else if (orderBuilder.PaymentSplitMode == PaymentSplitMode.SplitByDish && ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByDishPayment
                || orderBuilder.PaymentSplitMode == PaymentSplitMode.SplitByPrice && ServiceFactory.Instance.Config.CashServerConfig.EnableSplitOrderForSplitByPricePayment)
            {
                if (orderBuilder.DetailedVatInvoiceParameters.Count == 1)
                {
                    var currentPaymentCompletionItemId = orderBuilder.DetailedVatInvoiceParameters.First().Key;

                    orderBuilder.DetailedVatInvoiceParameters[currentPaymentCompletionItemId] = parameters;
                }
            }

            // The template holds an {invoiceNumber} placeholder that is replaced with the obtained
            // number, both in the parameters and in the returned string.
            var invoiceNumberTemplate = ServiceFactory.Instance.VatInvoice.GetDocumentNumberAndTimeWithInvoiceNumberTemplate(order.Number, cafeSession, documentTime);

            string retrievedEInvoiceNumber = null;

            if (isBulgarianModuleActive)
            {
                log.Info("Started retrieving EInvoice number via OnGetEInvoiceNumber");
                var invoiceNumberRequestResults = ServiceFactory.Instance.ApiExtensions.Notifications.OnGetEInvoiceNumber(order.Id, changeProgressBarMessage);
                // Several notification handlers may answer. The first successful result wins; if
                // none succeeds, apiErrorMessage becomes the first non-null message or the
                // localized fallback, and the user is shown the generic error.
                var getEInvoiceNumberResult = invoiceNumberRequestResults.FirstOrDefault(x => x.Succeeded);
                if (getEInvoiceNumberResult != null)
                {
                    retrievedEInvoiceNumber = getEInvoiceNumberResult.EInvoiceNumber;
                    // This writes through the parameters object that was attached to the builder
                    // above, at order level or per payment depending on the split mode.
                    parameters.InitializeNumberAndDocumentTime(invoiceNumberTemplate.Replace("{invoiceNumber}", retrievedEInvoiceNumber), documentTime);
                    log.Info($"Successfully retrieved EInvoice number via OnGetEInvoiceNumber. The number: {retrievedEInvoiceNumber}");
                }
                else
                {
                    apiErrorMessage = invoiceNumberRequestResults.FirstOrDefault(x => x.Message != null)?.Message ?? CashServerLocalResources.CannotObtainEInvoiceNumber;
                    ServiceFactory.Instance.UserInteraction.SendErrorMessage(CashServerLocalResources.CannotObtainEInvoiceNumber);
                    log.Info($"Failed to retrieve EInvoice number via OnGetEInvoiceNumber. Error: {apiErrorMessage}");
                }
            }
            else
            {
                // Without that module, the number is the session's current VAT invoice number for
                // this register plus one, so a current value of 41 yields 42; only the returned
                // string carries it, not the parameters.
                retrievedEInvoiceNumber = (ServiceFactory.Instance.CafeSessions.GetCurrentVatInvoiceNumber(device.Number) + 1).ToString();
            }

            // The order is rebuilt and saved even when no number was obtained, so the attached
            // parameters and document time are stored either way.
            order = orderBuilder.ToBaseOrder();

            order.Save(token);

            // Returns the filled template, for example with {invoiceNumber} replaced by 42, or
            // null when the notification path failed.
            return retrievedEInvoiceNumber != null
                ? invoiceNumberTemplate.Replace("{invoiceNumber}", retrievedEInvoiceNumber)
                : null;
        }

        public static void BeforeOpenSession(this ICashRegister device, IUser authUser, Action<string> changeProgressBarMessage)
        {
            ServiceFactory.Instance.Devices.BeforeOpenSession(device, authUser, changeProgressBarMessage);
        }

        public static void AfterOpenSession(this ICashRegister device, AgentPostResult result, Action<string> changeProgressBarMessage)
        {
            ServiceFactory.Instance.Devices.AfterOpenSession(device, result, changeProgressBarMessage);
        }

        public static Ffd11CorrectionTask BeforeDoFfd11Correction(this ICashRegister device, Ffd11CorrectionTask correctionTask, CashRegisterChequeExtensions chequeExtensions, Action<string> changeProgressBarMessage)
        {
            if (chequeExtensions == null)
            {
                throw new ArgumentNullException(nameof(chequeExtensions));
            }

            // Unlike BeforeDoCheque, this requires chequeExtensions. As with cheques, the changed
            // agent task is converted back only when the device service returns true; otherwise
            // the original DTO is returned.
            var task = correctionTask.ConvertFromDTO<Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask>();
            return ServiceFactory.Instance.Devices.BeforeDoFfd11CorrectionAction(task, device, chequeExtensions, changeProgressBarMessage) ? task.ConvertToDTO<Ffd11CorrectionTask>() : correctionTask;
        }

        public static void AfterDoFfd11Correction(this ICashRegister device, Ffd11CorrectionTask correctionTask, AgentPostResult result, ILockedObjectsToken token, Action<string> changeProgressBarMessage)
        {
            // The correction task is converted to the agent-task type before the after hook sees
            // it, together with the bridge result and the lock token.
            ServiceFactory.Instance.Devices.AfterDoFfd11CorrectionAction(correctionTask.ConvertFromDTO<Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask>(), result, device, token, changeProgressBarMessage);
        }
    }
}

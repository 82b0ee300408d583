/*
 * Extension methods give an ICashRegister its book-cash figures, drawer operations, capability
 * flags and tax ids. Most of them hand the call to the cash-register service resolved through
 * ServiceFactory.Instance. The start book cash is kept in a list inside the shared server info,
 * keyed by register id. It is saved after every change, and TryInitStartBookCash seeds it once
 * from the real book cash. Capability checks read flags on the register's driver, cast to
 * ChequePrinterDriver. Two obsolete helpers convert between an XML print document and plain text
 * lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags;
namespace Brarovo.CashServer.Services.Extensions
{
    public static class CashRegisterExtensions
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(CashRegisterExtensions));

        /// <summary>
        /// Resolved from the singleton on every access rather than cached, so each call uses
        /// whatever ServiceFactory.Instance returns at that moment.
        /// </summary>
        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        #region Рассчитанная по чекам сумма в кассе
        public static decimal? GetRealBookCash(this ICashRegister cashRegister)
        {
            return Services.CashRegister.GetRealBookCash(cashRegister);
        }
        #endregion

        #region Начальная рассчитанная по чекам сумма в кассе
        /// <summary>
        /// Returns zero when the server info has no entry for this register id. For example, with a
        /// display precision of 2, a stored 10.005 becomes 10.01 because midpoint values round away
        /// from zero.
        /// </summary>
        public static decimal GetStartBookCash(this ICashRegister cashRegister)
        {
            var startBookCashSum = Services.CashServer.ServerInfo.StartBookCashSums.FirstOrDefault(s => s.CashRegisterId == cashRegister.Id);

            return Math.Round(startBookCashSum?.Sum ?? decimal.Zero, CurrencyServerConstants.MAX_DISPLAY_PRECISION.Precision, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Changes the list shared through ServerInfo: the first call for a register adds an entry
        /// and later calls overwrite its Sum. Each call then writes the whole server info through
        /// SaveServerInfo.
        /// </summary>
        public static void AddOrUpdateStartBookCash(this ICashRegister cashRegister, decimal startBookCashSum)
        {
            var startBookCashSumItem = Services.CashServer.ServerInfo.StartBookCashSums.FirstOrDefault(s => s.CashRegisterId == cashRegister.Id);

            if (startBookCashSumItem == null)
            {
                Services.CashServer.ServerInfo.StartBookCashSums.Add(new StartBookCash(cashRegister.Id, startBookCashSum));
            }
            else
            {
                startBookCashSumItem.Sum = startBookCashSum;
            }

            Log.InfoFormat("Updating start book cash: cashRegisterId={0}, sum={1}", cashRegister.Id, startBookCashSum);

            Services.CashServer.SaveServerInfo();
        }

        /// <summary>
        /// Runs only for registers with IsOfdSupported and never overwrites an existing entry. It
        /// stops if the real book cash is null, so a later call can still seed the value.
        /// </summary>
        public static void TryInitStartBookCash(this ICashRegister cashRegister)
        {
            if (!cashRegister.IsOfdSupported)
                return;

            // The existing entry is checked before GetRealBookCash, so the service is not asked
            // for a figure once a start sum is stored.
            var startBookCash = Services.CashServer.ServerInfo.StartBookCashSums.FirstOrDefault(s => s.CashRegisterId == cashRegister.Id);
            if (startBookCash != null)
                return;

            //Предполагаем, что на кассе на момент перехода на использование ОФД не было никаких проблем с продажами и можно посчитать сумму в денежном ящике исходя из продаж
            decimal? startBookCash2 = cashRegister.GetRealBookCash();
            if (startBookCash2 == null)
                return;

            AddOrUpdateStartBookCash(cashRegister, startBookCash2.Value);
        }
        #endregion

        #region Касса
        /// <summary>
        /// Passes a null drawer to the service, which then picks the drawer itself; the overload
        /// below names one explicitly.
        /// </summary>
        public static void OpenDrawer(this ICashRegister cashRegister, bool ignoreSuspending = false, Action<string> changeProgressBarMessage = null)
        {
            Services.CashRegister.OpenDrawer(cashRegister, null, ignoreSuspending, changeProgressBarMessage);
        }

        public static void OpenDrawer(this ICashRegister cashRegister, ICashDrawer cashDrawer, bool ignoreSuspending = false, Action<string> changeProgressBarMessage = null)
        {
            Services.CashRegister.OpenDrawer(cashRegister, cashDrawer, ignoreSuspending, changeProgressBarMessage);
        }

        public static bool IsDrawerOpened(this ICashRegister cashRegister, ICashDrawer cashDrawer)
        {
            return Services.CashRegister.IsDrawerOpened(cashRegister, cashDrawer);
        }

        public static bool IsCashRegisterTapeSupported(this ICashRegister cashRegister)
        {
            return Services.CashRegister.IsCashRegisterTapeSupported(cashRegister);
        }

        /// <summary>
        /// Two types share the name DirectIoTask, so both are fully qualified. The agent-task
        /// object is converted to the front-agent message type before it goes to the service, with
        /// null as the last argument.
        /// </summary>
        public static AgentPostResult DirectIo(this ICashRegister cashRegister, Data.AgentTasks.DirectIoTask task, IUser cashier)
        {
            return Services.CashRegister.DirectIo(cashRegister, task.ConvertToDTO<Data.FrontAgentMessages.DirectIoTask>(), cashier, null);
        }
        #endregion

        #region Рассчитанная по чекам сумма в кассе
        public static decimal GetCalculatedBookCash(this ICashRegister cashRegister)
        {
            return Services.CashRegister.GetCalculatedBookCash(cashRegister);
        }
        public static decimal GetCalculatedBookCash(this ICashRegister cashRegister, ICashDrawerHolder cashDrawerHolder)
        {
            return Services.CashRegister.GetCalculatedBookCash(cashRegister, cashDrawerHolder);
        }
        #endregion

        public static IPaymentTypeToRegisterIdMapping GetPaymentTypeToRegisterIdMapping(this ICashRegister cashRegister, IPaymentType paymentType)
        {
            return Services.CashRegister.GetPaymentTypeToRegisterIdMapping(cashRegister, paymentType);
        }

        /// <summary>
        /// A null register counts as virtual and yields true without dereferencing it. Otherwise
        /// the result is true only for the AUTOANDPAYIN close-encashment setup.
        /// </summary>
        public static bool GetZeroCashOnClose(this ICashRegister cashRegister)
        {
            return cashRegister.IsVirtual() ||
                cashRegister.CloseEncashmentSetup == CashRegisterCloseEncashmentSetup.AUTOANDPAYIN;
        }

        #region Методы-расширения

        /// <summary>
        /// A null register is treated as virtual, so callers that pass null take the virtual
        /// branch.
        /// </summary>
        public static bool IsVirtual(this ICashRegister cashRegister)
        {
            return cashRegister == null || cashRegister.Driver.IsVirtual();
        }
        public static bool IsSmsSendingSupported(this ICashRegister cashRegister)
        {
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");
            // True when either of the two OFD flags is set.
            return cashRegister.IsOfdSupported || cashRegister.IsOfdVersionWebkassa;
        }
        public static bool IsEmailSendingSupported(this ICashRegister cashRegister)
        {
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");
            // Same rule as SMS, except that virtual registers (including null, via IsVirtual) also
            // qualify; the null guard above stops null from reaching that point.
            return cashRegister.IsOfdSupported || cashRegister.IsOfdVersionWebkassa || cashRegister.IsVirtual();
        }
        public static bool IsChequeSendingSupported(this ICashRegister cashRegister)
        {
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");
            // Because email support already covers every register that supports SMS, this
            // effectively equals IsEmailSendingSupported.
            return cashRegister.IsEmailSendingSupported() || cashRegister.IsSmsSendingSupported();
        }
        public static bool IsSettlementPlaceSupported(this ICashRegister cashRegister)
        {
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");
            return cashRegister.IsOfdSupported;
        }
        public static bool FullCheque(this ICashRegister cashRegister)
        {
            // For a virtual driver the flag is read from the instance passed in. Otherwise the
            // register is loaded again from ServerEntities by Id, and that entity's FullCheque is
            // used.
            return cashRegister.Driver.IsVirtual() ? cashRegister.FullCheque : Services.ServerEntities.Get<ICashRegister>(cashRegister.Id).FullCheque;
        }

        public static bool IsLocal(this ICashRegister cashRegister)
        {
            // False for null; otherwise true only when the register's agent is the one configured
            // for this cash server.
            return cashRegister != null && cashRegister.AgentId == Services.Config.CashServerConfig.AgentId;
        }

        public static bool IsFromMainTerminal(this ICashRegister cashRegister)
        {
            if (cashRegister != null)
            {
                var cashAgentId = cashRegister.AgentId;
                // When the current group has no main terminal, the right side is null.
                return cashAgentId == Services.Config.Group.Current.MainTerminal?.AgentId;
            }
            return false;
        }

          public static bool IsCancellationSupported(this ICashRegister cashRegister)
        {
            // These three use a direct cast, so a driver that is not a ChequePrinterDriver throws
            // InvalidCastException. The as-cast methods below return false in that case instead.
            return ((ChequePrinterDriver)cashRegister.Driver).IsCancellationSupported;
        }

        public static bool GetBillTaskSupported(this ICashRegister cashRegister)
        {
            return ((ChequePrinterDriver)cashRegister.Driver).IsBillTaskSupported;
        }

        public static bool NeedToCheckBillNumber(this ICashRegister cashRegister)
        {
            return ((ChequePrinterDriver)cashRegister.Driver).NeedToCheckBillNumber;
        }

        public static bool GetShowRegisterStatusSupported(this ICashRegister cashRegister)
        {
            var chequePrinterDriver = cashRegister.Driver as ChequePrinterDriver;
            // An as-cast: any other driver type simply reports false.
            return chequePrinterDriver != null && chequePrinterDriver.IsRegisterStatusSupported;
        }

        public static bool GetPrintNonFiscalPrepayCheque(this ICashRegister cashRegister)
        {
            var chequePrinterDriver = cashRegister.Driver as ChequePrinterDriver;
            return chequePrinterDriver != null && chequePrinterDriver.PrintNonFiscalPrepayCheque;
        }

        public static bool GetPrintDetailedChequeWithPrepay(this ICashRegister cashRegister)
        {
            var chequePrinterDriver = cashRegister.Driver as ChequePrinterDriver;
            return chequePrinterDriver != null && chequePrinterDriver.PrintDetailedChequeWithPrepay;
        }

        public static bool GetIsCustomDuplicateCheckSupported(this ICashRegister cashRegister)
        {
            var chequePrinterDriver = cashRegister.Driver as ChequePrinterDriver;
            return chequePrinterDriver != null && chequePrinterDriver.IsCustomDuplicateCheckSupported;
        }

        public static string GetTaxId(this ICashRegister cashRegister, Guid? taxCategoryId)
        {
            // Takes the first mapping whose TaxCategoryId equals the argument, so a null argument
            // matches a mapping with a null category. Returns an empty string when nothing
            // matches.
            var taxCategoryToTaxItemMapping = cashRegister.TaxCategoryToTaxItemMapping.FirstOrDefault(item => item.TaxCategoryId == taxCategoryId);
            return taxCategoryToTaxItemMapping == null ? string.Empty : taxCategoryToTaxItemMapping.TaxItem.TaxId;
        }

        public static string GetTaxId(this ICashRegister cashRegister, decimal? taxRate, bool isCalculated)
        {
            // A missing rate is looked up as the mapping for a null category.
            if (taxRate == null)
                return cashRegister.GetTaxId(null);

            // Needs an exact match on both VatPercent and IsCalculated, and takes the first
            // non-deleted category found. For example, rate 20 with isCalculated false matches
            // only a category with VatPercent 20 that is not calculated; its id then goes through
            // the mapping lookup above.
            var taxCategory =
                Services.ServerEntities.GetAllNotDeleted<ITaxCategory>(taxCategoryEntity =>
                    taxCategoryEntity.VatPercent == taxRate.Value && taxCategoryEntity.IsCalculated == isCalculated)
                .FirstOrDefault();

            return taxCategory == null ? string.Empty : cashRegister.GetTaxId(taxCategory.Id);
        }

        [Obsolete("Оставлено для совместимости с API v8")]
        public static List<string> XElementToDocumentLines(XElement document)
        {
            List<string> documentLines = new List<string>();
            // A root that is not a doc tag yields an empty list. Under a doc root, only direct
            // children that are text tags contribute their Value, and all other tags are dropped.
            if (TagBase.IsRootDocTag(document))
            {
                foreach (XElement documentLine in document.Elements())
                {
                    if (TagBase.IsTextTag(documentLine))
                        documentLines.Add(documentLine.Value);
                }
            }
            return documentLines;
        }

        [Obsolete("Оставлено для совместимости с API v8")]
        public static XElement DocumentLinesToXElement(this List<string> documentLines)
        {
            // Inverse of the method above: each line becomes an F0 font element under a doc
            // element. A null list produces an empty doc element.
            XElement resultDocument = new XElement(TagDoc.Instance.Name);
            if (documentLines != null)
            {
                foreach (string documentLine in documentLines)
                {
                    resultDocument.Add(new XElement(TagFont.F0.Name, documentLine));
                }
            }
            return resultDocument;
        }

        public static bool IsRoundingSupported(this ICashRegister cashRegister)
        {
            // True for OFD registers, or when the license service reports the given module as
            // present.
            return cashRegister.IsOfdSupported || Services.License.IsModulePresent(21067501);
        }

        public static bool IsBuyChequeSupported(this ICashRegister cashRegister)
        {
            // The null-conditional makes a null register, or any non-ChequePrinterDriver driver,
            // return false.
            var chequePrinterDriver = cashRegister?.Driver as ChequePrinterDriver;
            return chequePrinterDriver != null && chequePrinterDriver.IsBuyChequeSupported;
        }
        #endregion
    }
}

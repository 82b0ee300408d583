/*
 * Abstract base for cash-register cheque models. It passes the common cheque info to ChequeBase
 * and holds the cash-cheque info that each derived cheque supplies through its constructor.
 */
using System;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    /// <see cref="ICashChequeBase"/>
    internal abstract class CashChequeBase : ChequeBase
    {
        #region init

        /// <see cref="CashChequeBase"/>
        /// <exception cref="ArgumentNullException"><paramref name="chequeInfo"/> is <see langword="null"/>.</exception>
        protected CashChequeBase(IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo) : base(commonInfo)
        {
            // The base constructor has already run with commonInfo when this check executes;
            // rejecting null here keeps ChequeInfo non-null for every derived cheque.
            if (chequeInfo == null)
                throw new ArgumentNullException(nameof(chequeInfo));

            this.ChequeInfo = chequeInfo;
        }

        #endregion init

        #region properties

        /// <summary>
        /// Информация о кассовом чеке
        /// </summary>
        public ICashChequeInfo ChequeInfo { get; }

        #endregion properties
    }
}

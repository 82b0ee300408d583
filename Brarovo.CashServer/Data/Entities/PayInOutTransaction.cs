/*
 * Cash pay-in or pay-out transaction stored in the shared FrontDataTransaction table. It is built
 * from a pay-in/out event and can be converted to the RMS PayInOutTransaction type. The
 * constructor copies the event's date, counteragent, accounts, sum, type, session, cashier, auth
 * and id into the counteragent base. It then adds the fiscal flag, comment and cash flow category.
 */
using System;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities
{
    [global::LinqToDB.Mapping.TableAttribute(Name = "FrontDataTransaction")]
    public class PayInOutTransaction : global::Brarovo.CashServer.Data.CounteragentTransaction, 
        global::Brarovo.CashServer.Data.IRmsCompatible<Brarovo.Data.PayInOutTransaction>,
        global::Brarovo.CashServer.Services.Data.IPayInOutTransaction
    {
        public const string Code = "PIOT";

        public PayInOutTransaction()
        {
            EventCode = Code;
        }

        /// <summary>
        /// When the event has no AccountTo, the configured cash registers account is used instead.
        /// </summary>
        public PayInOutTransaction(IPayInOutEvent evt, bool isFiscal)
            : base(evt.Date, evt.Counteragent, evt.Account,
            evt.AccountTo ?? global::Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.CashRegistersAccount, evt.PaymentSum,
            evt.Type, evt.SessionId, evt.SessionNum, evt.Cashier, evt.Auth, evt.Id, evt.ExternalCashDrawer)
        {
            NullableIsFiscal = isFiscal;
            Comment = evt.Comment;
            CashFlowCategory = evt.CashFlowCategory;
            EventCode = Code;
        }

        #region IRmsCompatible<Brarovo.Data.PayInOutTransaction> Members

        /// <summary>
        /// Explicit implementation, so it is reachable only through the IRmsCompatible interface,
        /// for example via NullSafeConvertTo. It creates an empty RMS object and fills it with
        /// WriteFields.
        /// </summary>
        global::Brarovo.Data.PayInOutTransaction global::Brarovo.CashServer.Data.IRmsCompatible<Brarovo.Data.PayInOutTransaction>.ConvertTo()
        {
            var destination = new Brarovo.Data.PayInOutTransaction();
            this.WriteFields(destination);
            return destination;
        }

        #endregion
    }
}

/*
 * Records an order payment made by card, with card number, card type name, approval code, owner
 * company and bank transaction details, under event code "CardOT". The constructors differ in
 * their data source: an order payment event, prepay info, or an explicit cafe session and cashier.
 * Each one forwards to OrderPaymentTransaction and then sets EventCode. Bank details are held as
 * an object and persisted as XML through a second property. On conversion,
 * CreateServerOrderPaymentTransaction supplies the server type and WriteFields adds the card
 * fields.
 */
using LinqToDB.Mapping;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization;
using System;
using Brarovo.CashServer.Services.Data;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using Brarovo.CashServer.Services;

namespace Brarovo.CashServer.Data
{
    [Table("FrontDataTransaction")]
    public class CardOrderTransaction : OrderPaymentTransaction
    {
        /// <summary>
        /// The new modifier hides the base Code, so this class stamps its own event code.
        /// </summary>
        public new const string Code = "CardOT";

        [Column("cot_card_number", DbType = "nvarchar(4000)")]
        public string CardNumber { get; set; }

        [Column("cot_card_type", DbType = "nvarchar(4000)")]
        public string CardTypeName { get; set; }

        [Column("cot_approval_code", DbType = "nvarchar(4000)")]
        public string ApprovalCode { get; set; }

        [Column("cot_card_owner_company", DbType = "nvarchar(4000)")]
        public string CardOwnerCompany { get; set; }

        /// <summary>
        /// Both the XML column and the object property read and write this single field, so the two
        /// views never disagree.
        /// </summary>
        private IBankTransactionDetails bankTransactionDetails;

        [Column("cot_bank_transaction_details", DbType = "nvarchar(4000)", CanBeNull = true)]
        public string BankTransactionDetailsXml
        {
            get
            {
                return bankTransactionDetails == null ? null : Serializer.GetXmlText(bankTransactionDetails);
            }
            set
            {
                // The text is deserialized into the concrete PaymentSystem.BankTransactionDetails
                // type, and a null column value clears the details.
                bankTransactionDetails = value == null ? null : Serializer.Deserialize<PaymentSystem.BankTransactionDetails>(value, true);
            }
        }

        /// <summary>
        /// This property is excluded from mapping because BankTransactionDetailsXml already
        /// persists the same data.
        /// </summary>
        [NotColumn]
        public IBankTransactionDetails BankTransactionDetails
        {
            get { return bankTransactionDetails; }
            set { bankTransactionDetails = value; }
        }

        /// <summary>
        /// The parameterless constructor is used to materialize rows, and it still sets the event
        /// code.
        /// </summary>
        public CardOrderTransaction()
        {
            EventCode = Code;
        }

        /// <summary>
        /// The date comes from the event, the source account is the configured revenue incoming
        /// account, and both counteragent arguments are null.
        /// </summary>
        public CardOrderTransaction(IPaymentType paymentType, IAccount accountTo, decimal sum,
            IOrderPaymentEvent evt, TransactionType transactionType, string paymentRegisterId,
            bool isDefaultNonCash, ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt)
            : base(evt.Date, paymentType, ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.RevenueIncoming,
                   accountTo, sum, null, null, evt, transactionType, paymentRegisterId, isDefaultNonCash, externalCashDrawer, isPurchase, isWaiterDebt, null)
        {
            EventCode = Code;
        }

        /// <summary>
        /// The date, payment type, prepay sum, user, session, auth and order id all come from the
        /// prepay info, and the cause event id is Guid.Empty.
        /// </summary>
        protected CardOrderTransaction(IOrderPrepayInfo evt, IAccount accountFrom, IAccount accountTo,
            TransactionType transactionType, string paymentRegisterId, bool isDefaultNonCash,
            ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt)
            : base(evt.Date, evt.PaymentType, accountFrom, accountTo, evt.PrepaySum, null, evt.User, evt.User,
                   evt.SessionId, evt.SessionNum, evt.Auth, Guid.Empty, evt.OrderId, transactionType, paymentRegisterId, isDefaultNonCash, externalCashDrawer, isPurchase, isWaiterDebt, null)
        {
            EventCode = Code;
        }

        /// <summary>
        /// The date is DateTime.Now, the session id and number come from the given cafe session,
        /// and no auth data is passed.
        /// </summary>
        public CardOrderTransaction(IPaymentType paymentType, decimal sum, ICafeSession cafeSession,
            IUser cashier, Guid orderId, IAccount accounFrom, IAccount accountTo, TransactionType transactionType,
            string paymentRegisterId, bool isDefaultNonCash, ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt)
            : base(DateTime.Now, paymentType, accounFrom, accountTo, sum, null, null, cashier,
                cafeSession.Id, cafeSession.Number, null, Guid.Empty, orderId, transactionType, paymentRegisterId, isDefaultNonCash, externalCashDrawer, isPurchase, isWaiterDebt, null)
        {
            EventCode = Code;
        }

        /// <summary>
        /// This shortcut fixes the remaining options: an empty payment register id,
        /// isDefaultNonCash true, no external cash drawer, not a purchase and not a waiter debt. It
        /// also takes a counteragent for the from side.
        /// </summary>
        public CardOrderTransaction(IPaymentType paymentType, decimal sum, ICafeSession cafeSession,
            IUser cashier, Guid orderId, IAccount accounFrom, IAccount accountTo, TransactionType transactionType,
            IUser counteragentFrom)
            : base(DateTime.Now, paymentType, accounFrom, accountTo, sum, counteragentFrom, null, cashier,
                cafeSession.Id, cafeSession.Number, null, Guid.Empty, orderId, transactionType, "", true, null, false, false, null)
        {
            EventCode = Code;
        }

        /// <summary>
        /// Supplies the server-side type that matches this class, so the card fields below have a
        /// matching destination.
        /// </summary>
        protected override Brarovo.Data.OrderPaymentTransaction CreateServerOrderPaymentTransaction()
        {
            return new Brarovo.Data.CardOrderTransaction();
        }

        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);
            // A destination of another type receives only the base fields and none of the card
            // data.
            var dstCast = destination as Brarovo.Data.CardOrderTransaction;
            if (dstCast == null)
                return;
            dstCast.CardNumber = CardNumber;
            dstCast.CardTypeName = CardTypeName;
            dstCast.ApprovalCode = ApprovalCode;
            dstCast.CardOwnerCompany = CardOwnerCompany;
        }
    }
}

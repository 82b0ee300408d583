/*
 * Maps every cash-register transaction kind onto the single FrontDataTransaction table through
 * LinqToDB inheritance mapping. When a row is read, the EventCode column picks the concrete type
 * from the attributes below, and AccountingTransaction is used for codes that are not listed.
 * Subclasses such as the prepay and donation transactions set EventCode to their own code in their
 * constructors, so saved rows read back as the same type. Save hands the object to the local
 * transaction manager taken from the DI container. WriteFields adds the date when building the
 * server event.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data.Rms.OrderPayment;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.Framework.Common.DependencyInjection;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Базовый класс для транзакций, выполняемых на кассе.
    /// </summary>
    [InheritanceMapping(Code = "AT", IsDefault = true, Type = typeof(AccountingTransaction))]
    [InheritanceMapping(Code = "PIOT", Type = typeof(PayInOutTransaction))]
    [InheritanceMapping(Code = "COT", Type = typeof(CashOrderTransaction))]
    [InheritanceMapping(Code = "CredOT", Type = typeof(CreditOrderTransaction))]
    [InheritanceMapping(Code = "CardOT", Type = typeof(CardOrderTransaction))]
    [InheritanceMapping(Code = "VouchOT", Type = typeof(VoucherOrderTransaction))]
    [InheritanceMapping(Code = "PlastCT", Type = typeof(Brarovo.CashServer.PaymentSystem.Weldelix.WeldelixCardTransaction))]
    [InheritanceMapping(Code = "JetCT", Type = typeof(Brarovo.CashServer.PaymentSystem.Jetton.JettonCardTransaction))]
    [InheritanceMapping(Code = "EdelCT", Type = typeof(Brarovo.CashServer.PaymentSystem.Edelweiss.EdelweissCardTransaction))]
    [InheritanceMapping(Code = "EpitomeCT", Type = typeof(Brarovo.CashServer.PaymentSystem.Epitome.EpitomeCardTransaction))]
    [InheritanceMapping(Code = "LuckyTT", Type = typeof(Brarovo.CashServer.PaymentSystem.LuckyTicket.LuckyTicketCardTransaction))]
    [InheritanceMapping(Code = "PBT", Type = typeof(PenaltyOrBonusTransaction))]
    [InheritanceMapping(Code = "PulsCT", Type = typeof(Brarovo.CashServer.PaymentSystem.SmartSale.SmartSaleCardTransaction))]
    [InheritanceMapping(Code = "TrposCT", Type = typeof(Brarovo.CashServer.PaymentSystem.Trpos.TrposCardTransaction))]
    [InheritanceMapping(Code = CashOrderPrepayTransaction.Code, Type = typeof(CashOrderPrepayTransaction))]
    [InheritanceMapping(Code = "NOPPT", Type = typeof(CardOrderPrepayTransaction))]
    [InheritanceMapping(Code = "VouchPPT", Type = typeof(VoucherOrderPrepayTransaction))]
    [InheritanceMapping(Code = "CredPPT", Type = typeof(CreditOrderPrepayTransaction))]
    [InheritanceMapping(Code = CashOrderPrepayClosedTransaction.Code, Type = typeof(CashOrderPrepayClosedTransaction))]
    [InheritanceMapping(Code = CardOrderPrepayClosedTransaction.Code, Type = typeof(CardOrderPrepayClosedTransaction))]
    [InheritanceMapping(Code = CashOrderDonationTransaction.Code, Type = typeof(CashOrderDonationTransaction))]
    [InheritanceMapping(Code = CardOrderDonationTransaction.Code, Type = typeof(CardOrderDonationTransaction))]
    [InheritanceMapping(Code = VoucherOrderPrepayClosedTransaction.Code, Type = typeof(VoucherOrderPrepayClosedTransaction))]
    [InheritanceMapping(Code = CreditOrderPrepayClosedTransaction.Code, Type = typeof(CreditOrderPrepayClosedTransaction))]
    [InheritanceMapping(Code = "SbrfCT", Type = typeof(Brarovo.CashServer.PaymentSystem.Sbrf.SbrfCardTransaction))]
    [InheritanceMapping(Code = "ExtT", Type = typeof(Brarovo.CashServer.Data.Entities.Events.ExternalPaymentTransaction))]
    [InheritanceMapping(Code = "ICard51T", Type = typeof(Brarovo.CashServer.PaymentSystem.BraratroCard51.BraratroCard51Transaction))]
    [InheritanceMapping(Code = "AComT", Type = typeof(AggregatorCommissionTransaction))]
    [Table(Name = "FrontDataTransaction")]
    public abstract class FrontDataTransaction : BrarovoEvent, IFrontDataTransaction
    {
        // Must hold one of the mapped codes. A new subclass needs both an InheritanceMapping entry
        // here and its code assigned to EventCode, or its rows load as another type.
        [Column(IsDiscriminator = true, DbType = "nvarchar(4000)")]
        public string EventCode { get; set; }

        // The default mapping stores Id as a uniqueidentifier key. Under the SQLite configuration
        // it is stored as TEXT with NOCASE collation, so GUID strings match regardless of letter
        // case.
        [Column(Name = "id", DbType = "uniqueidentifier", IsPrimaryKey = true)]
        [Column(Name = "id", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", IsPrimaryKey = true, Configuration = "SQLite")]
        public new Guid Id
        {
            // Hides the base Id only to attach these column mappings; the value itself stays in
            // the base event.
            get { return base.Id; }
            set { base.Id = value; }
        }

        [Column]
        public DateTime Date { get; set; }

        // Nullable, so a stored transaction may carry no session; SQLite again uses
        // case-insensitive text.
        [Column(Name = "session_id")]
        [Column(Name = "session_id", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? SessionId { get; set; }

        // Used for rows loaded from storage, which fill their properties afterwards.
        protected FrontDataTransaction()
        {
        }

        /// <summary>
        /// Writes the transaction to the local transactions store.
        /// </summary>
        public void Save() => DiHelper.Container.Resolve<ILocalTransactionManager>().SaveTransaction(this);

        // Sets only Date; subclasses assign everything else.
        protected FrontDataTransaction(DateTime date)
            : this()
        {
            this.Date = date;
        }

        // Runs the base copy first, then sets Date on the destination event.
        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);

            destination.Date = this.Date;
        }
    }
}

/*
 * Keeps an order's voucher payment in the shared transaction table, with a voucher nominal and a
 * voucher count next to the card payment fields. The public constructor books the sum into the
 * CashInTheWay account, while the protected ones let subclasses pick both accounts themselves. For
 * the head-office copy, a voucher record replaces the plain card record, and WriteFields adds the
 * voucher count and nominal after the base fields.
 */
using System;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data.Entities
{
    [global::LinqToDB.Mapping.TableAttribute(Name = "FrontDataTransaction")]
    public class VoucherOrderTransaction : global::Brarovo.CashServer.Data.CardOrderTransaction
    {
        /// <summary>
        /// Unlike the sealed prepay classes, this class can be subclassed; a subclass constructor
        /// runs after these and can set its own code.
        /// </summary>
        public const string Code = "VouchOT";

        /// <summary>
        /// SqlCe and SQLite get different numeric precision for the nominal.
        /// </summary>
        [global::LinqToDB.Mapping.ColumnAttribute(Name = "vot_nominal", DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [global::LinqToDB.Mapping.ColumnAttribute(Name = "vot_nominal", DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal? Nominal { get; set; }

        [global::LinqToDB.Mapping.ColumnAttribute(Name = "vot_vouchers_num")]
        public int? VouchersNum { get; set; }

        public VoucherOrderTransaction()
        {
            // Set so that a row read back from the table carries this class's code.
            EventCode = Code;
        }

        /// <summary>
        /// Voucher payments always go into the CashInTheWay account.
        /// </summary>
        public VoucherOrderTransaction(IPaymentType voucherPaymentType, decimal sum, IOrderPaymentEvent buildEvent, TransactionType transactionType,
            string paymentRegisterId, bool isDefaultNonCash, ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt)
            : base(voucherPaymentType, global::Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.ChartOfAccounts.CashInTheWay, sum, 
              buildEvent, transactionType, paymentRegisterId, isDefaultNonCash, externalCashDrawer, isPurchase, isWaiterDebt)
        {
            // Set after the base constructor has run, so this code replaces any code the base
            // assigns.
            EventCode = Code;
        }

        /// <summary>
        /// For prepay events, the caller supplies both accounts; nothing here fixes CashInTheWay.
        /// </summary>
        protected VoucherOrderTransaction(IOrderPrepayInfo evt, IAccount accountFrom, IAccount accountTo, TransactionType transactionType, 
            string paymentRegisterId, bool isDefaultNonCash, ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt)
            : base(evt, accountFrom, accountTo, transactionType, paymentRegisterId, isDefaultNonCash, externalCashDrawer, isPurchase, isWaiterDebt)
        {
            EventCode = Code;
        }

        /// <summary>
        /// The decimal named accounFrom is passed where the base takes the sum.
        /// </summary>
        protected VoucherOrderTransaction(IPaymentType paymentType, decimal accounFrom, ICafeSession cafeSession, IUser cashier, Guid orderId,
            IAccount accountFrom, IAccount accountTo, TransactionType transactionType, string paymentRegisterId, 
            bool isDefaultNonCash, ICashDrawer externalCashDrawer, bool isPurchase, bool isWaiterDebt)
            : base(paymentType, accounFrom, cafeSession, cashier, orderId, accountFrom, accountTo, transactionType, 
            paymentRegisterId, isDefaultNonCash, externalCashDrawer, isPurchase, isWaiterDebt)
        {
            EventCode = Code;
        }

        /// <summary>
        /// Makes the base build a voucher record for the server instead of a plain card record.
        /// </summary>
        protected override global::Brarovo.Data.OrderPaymentTransaction CreateServerOrderPaymentTransaction()
        {
            return new global::Brarovo.Data.VoucherOrderTransaction();
        }

        protected override void WriteFields(global::Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);

            // With any other destination type, only the base fields are written and the voucher
            // fields are skipped.
            var rmsVoucherTransaction = destination as global::Brarovo.Data.VoucherOrderTransaction;
            if (rmsVoucherTransaction == null)
            {
                return;
            }

            // A missing voucher count is sent as 0; the nominal is passed on even when null.
            rmsVoucherTransaction.VouchersNum = VouchersNum.GetValueOrDefault();
            // Nominal is copied as it is, so a null nominal arrives as null and not as zero.
            rmsVoucherTransaction.Nominal = Nominal;
        }
    }
}

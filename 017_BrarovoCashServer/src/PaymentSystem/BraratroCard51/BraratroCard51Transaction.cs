/*
 * Records one braratroCard 5.1 card operation as a CardTransaction stored in the
 * FrontDataTransaction table, together with the card credential. ConvertTo builds the Brarovo.Data
 * counterpart by running WriteFields, which fills the base fields and then the credential.
 * ToString gives a log line with the credential masked.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.PaymentSystem.BraratroCard51
{
    /// <summary>
    /// Транзакция по системе braratroCard 5.1.
    /// </summary>
    [Table(Name = "FrontDataTransaction")]
    public sealed class BraratroCard51Transaction : CardTransaction, IRmsCompatible<Brarovo.Data.BraratroCard51Transaction>
    {
        /// <summary>
        /// Both constructors assign it to EventCode, so a transaction built either way carries the
        /// same event code.
        /// </summary>
        internal const string Code = "ICard51T";

        /// <summary>
        /// The parameterless constructor leaves it null, and ToString never prints its value.
        /// </summary>
        private readonly string credential;

        public BraratroCard51Transaction()
        {
            EventCode = Code;
        }

        public BraratroCard51Transaction(DateTime date, IPaymentSystem paymentSystem, CardTransactionType type, Guid sessionId, decimal? sum, string credential)
            : base(date, paymentSystem, type, sessionId, sum)
        {
            this.credential = credential;
            EventCode = Code;
        }

        /// <summary>
        /// An explicit implementation, reachable only through the IRmsCompatible interface.
        /// </summary>
        Brarovo.Data.BraratroCard51Transaction IRmsCompatible<Brarovo.Data.BraratroCard51Transaction>.ConvertTo()
        {
            var result = new Brarovo.Data.BraratroCard51Transaction();
            WriteFields(result);
            return result;
        }

        /// <summary>
        /// The destination must be a Brarovo.Data.BraratroCard51Transaction, or the cast throws.
        /// </summary>
        protected override void WriteFields(BrarovoEvent destination)
        {
            base.WriteFields(destination);

            ((Brarovo.Data.BraratroCard51Transaction)destination).Credential = credential;
        }

        public override string ToString()
        {
            // Doubled braces print literal braces, e.g. "{BraratroCard51Transaction: Date=...,
            // Type=..., Sum=..., Credential=...}"; the credential is masked.
            return string.Format("{{{0}: Date={1}, Type={2}, Sum={3}, Credential={4}}}",
                GetType().Name, Date, Type, Sum, credential == null ? null : "***");
        }
    }
}

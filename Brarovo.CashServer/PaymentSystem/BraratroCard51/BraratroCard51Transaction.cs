/*
 * Records a BraratroCard51 card operation in the FrontDataTransaction table under its own event
 * code, adding a credential to the base card-transaction fields. ConvertTo creates an empty RMS
 * BraratroCard51Transaction and lets WriteFields fill it, base fields first and then the
 * credential.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.EventTransactions;

namespace Brarovo.CashServer.PaymentSystem.BraratroCard51
{
    [Table(Name = "FrontDataTransaction")]
    public sealed class BraratroCard51Transaction : CardTransaction, IRmsCompatible<Brarovo.Data.BraratroCard51Transaction>
    {
        /// <summary>
        /// Assigned to EventCode by both constructors, so every instance carries it whichever
        /// constructor is used.
        /// </summary>
        internal const string Code = "ICard51T";

        /// <summary>
        /// Set only by the full constructor; after the parameterless one it stays null, which gives
        /// a null RMS Credential and an empty Credential in ToString.
        /// </summary>
        readonly string credential;

        public BraratroCard51Transaction()
        {
            EventCode = Code;
        }

        public BraratroCard51Transaction(
            DateTime date, 
            IPaymentSystem paymentSystem, 
            Brarovo.Data.CardTransactionType type, 
            Guid sessionId, 
            decimal? sum, 
            string credential)
            : base(date, paymentSystem, type, sessionId, sum)
        {
            this.credential = credential;
            EventCode = Code;
        }

        Brarovo.Data.BraratroCard51Transaction IRmsCompatible<Brarovo.Data.BraratroCard51Transaction>.ConvertTo()
        {
            // The destination must be created as the BraratroCard51-specific RMS type, because the
            // override below casts to it.
            var destination = new Brarovo.Data.BraratroCard51Transaction();
            WriteFields(destination);
            return destination;
        }

        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            // Base fields go first, then the credential on top.
            base.WriteFields(destination);
            // Cast fails if the base type ever passes a different destination; ConvertTo always
            // passes an BraratroCard51Transaction.
            var castedDestination = (Brarovo.Data.BraratroCard51Transaction)destination;
            castedDestination.Credential = credential;
        }

        public override string ToString()
        {
            // Doubled braces yield literal braces, e.g. "{BraratroCard51Transaction: Date=...,
            // Type=..., Sum=..., Credential=...}". The credential is masked.
            return $"{{{GetType().Name}: Date={Date}, Type={Type}, Sum={Sum}, Credential={(credential == null ? null : "***")}}}";
        }
    }
}

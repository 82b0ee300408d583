/*
 * Class-based enum with exactly two instances, PENALTY and BONUS, each carrying its string value,
 * a penalty flag and the matching TransactionType.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PenaltyOrBonus"), EnumClass, PublicAPI]
    public class PenaltyOrBonus
    {
        public static readonly PenaltyOrBonus PENALTY = new PenaltyOrBonus("PENALTY", true, TransactionType.PENALTY);

        public static readonly PenaltyOrBonus BONUS = new PenaltyOrBonus("BONUS", false, TransactionType.BONUS);

        private readonly bool isPenalty;

        private readonly TransactionType transactionType;

        private readonly string __value;

        /// <summary>
        /// Private, so no instance beyond the two static fields can be created; because Parse also
        /// returns those same fields, callers can compare with ==.
        /// </summary>
        private PenaltyOrBonus(string value, bool isPenalty, TransactionType transactionType)
        {
            this.__value = value;
            this.isPenalty = isPenalty;
            this.transactionType = transactionType;
        }

        /// <summary>
        /// Matches case-sensitively; for example, "penalty" or null falls to the default branch and
        /// throws ArgumentException.
        /// </summary>
        public static PenaltyOrBonus Parse(string value)
        {
            switch (value)
            {
                case "PENALTY":
                    return PENALTY;
                case "BONUS":
                    return BONUS;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);

            }
        }

        /// <summary>
        /// Builds a new array on every read, so changing the returned array does not affect later
        /// calls.
        /// </summary>
        public static PenaltyOrBonus[] VALUES => new[] { PENALTY, BONUS };

        public string _Value => this.__value;

        public override string ToString()
        {
            return __value;
        }

        public bool IsPenalty => this.isPenalty;

        public TransactionType TransactionType => this.transactionType;
    }
}

using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Card processing transaction
    /// </summary>
    [DataClass("SbrfCardTransaction")]
    public class SbrfCardTransaction : CardTransaction
    {
        /// <summary>
        /// Date and time are kept as raw strings, not as a DateTime, so no parsing or time zone
        /// handling happens here.
        /// </summary>
        private string trxDate;
        /// <summary>
        /// Transaction date
        /// </summary>
        public string TrxDate
        {
            get { return trxDate; }
            set { trxDate = value; }
        }

        private string trxTime;
        /// <summary>
        /// Transaction time
        /// </summary>
        public string TrxTime
        {
            get { return trxTime; }
            set { trxTime = value; }
        }

        private string termNum;
        /// <summary>
        /// Terminal number
        /// </summary>
        public string TermNum
        {
            get { return termNum; }
            set { termNum = value; }
        }

        private string authCode;
        /// <summary>
        /// Authorization code
        /// </summary>
        public string AuthCode
        {
            get { return authCode; }
            set { authCode = value; }
        }

        /// <summary>
        /// Kept as a string so any leading zeros in the reference number survive.
        /// </summary>
        private string rrn;
        /// <summary>
        /// Processing RRN
        /// </summary>
        public string Rrn
        {
            get { return rrn; }
            set { rrn = value; }
        }

        private string cardName;
        /// <summary>
        /// Card name
        /// </summary>
        public string CardName
        {
            get { return cardName; }
            set { cardName = value; }
        }

        /// <summary>
        /// Null means the card type was not reported, which is different from type zero.
        /// </summary>
        private int? cardType;
        /// <summary>
        /// Card type
        /// </summary>
        public int? CardType
        {
            get { return cardType; }
            set { cardType = value; }
        }

        private string clientCard;
        /// <summary>
        /// Client card
        /// </summary>
        public string ClientCard
        {
            get { return clientCard; }
            set { clientCard = value; }
        }

        /// <summary>
        /// Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.
        /// </summary>
        [Obsolete(@"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public SbrfCardTransaction()
        { }

        /// <summary>
        /// Sbrf Card Transaction
        /// </summary>
        public SbrfCardTransaction(Guid id, DepartmentEntity department,
            DateTime date, PaymentSystem paymentSystem, CardTransactionType type,
            decimal? sum, bool? executed, bool? accepted, bool? verified,
            Guid? originalTransactionId)
            : base(id, department, date, paymentSystem, type, sum, executed, accepted, verified, originalTransactionId)
        { }

        /// <summary>
        /// Sbrf Card Transaction
        /// </summary>
        public SbrfCardTransaction(Guid id, DateTime date)
            : base(id, date)
        { }
    }
}

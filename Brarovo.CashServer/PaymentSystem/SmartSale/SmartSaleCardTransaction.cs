/*
 * Persists a card transaction row in the FrontDataTransaction table, with a PulsarOperationData
 * object kept as XML text in the plOperationData column. OperationDataStr is the mapped text form
 * and OperationData is the object form. Both read and write the same field, so setting either one
 * changes the other. WriteFields and ConvertTo copy the base fields and then this object into a
 * Brarovo.Data.PulsarCardTransaction.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.CashServer.PaymentSystem.SmartSale {
    [Table("FrontDataTransaction")]
    public sealed class SmartSaleCardTransaction : Data.CardTransaction {
        internal new const string Code = "PulsCT";

        public SmartSaleCardTransaction() {
            EventCode = Code;
        }

        public SmartSaleCardTransaction(IPaymentSystem paymentSystem, CardTransactionType type, DateTime date, Guid sessionId, decimal? sum)
            : base(date, paymentSystem, type, sessionId, sum) { EventCode = Code; }

        private PulsarOperationData operationData;

        [Column(Name = "plOperationData", DbType = "nvarchar(4000)", CanBeNull = true)]
        public string OperationDataStr
        {
            get
            {
                if (operationData == null) {
                    return null;
                }
                // The object is serialized again on every read, so the column text always matches
                // the current object.
                return Serializer.GetXmlText(operationData);
            }
            set
            {
                operationData = value == null ? null : Serializer.Deserialize<PulsarOperationData>(value, true);
            }
        }

        public PulsarOperationData OperationData
        {
            get { return operationData; }
            set { operationData = value; }
        }

        protected override void WriteFields(Brarovo.Data.BrarovoEvent destination)
        {
            base.WriteFields(destination);
            // Throws InvalidCastException for any other destination type; ConvertTo always passes
            // a PulsarCardTransaction.
            Brarovo.Data.PulsarCardTransaction rmsPulsTransaction = (Brarovo.Data.PulsarCardTransaction)destination;

            rmsPulsTransaction.OperationData = operationData;
        }

        public Brarovo.Data.PulsarCardTransaction ConvertTo() {
            var t = new Brarovo.Data.PulsarCardTransaction();
            WriteFields(t);
            return t;
        }
    }
}

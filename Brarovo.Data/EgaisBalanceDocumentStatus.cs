/*
 * Defines the fixed set of balance-report statuses as five shared static instances. Each one holds
 * its string value, a localization resource id built from that value, and an editable flag. Parse
 * turns a stored string back into the matching shared instance, and VALUES lists all five in
 * declaration order. Code that saves _Value and later parses it therefore gets the same objects
 * back.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// Статус отчета об остатках ЕГАИС
    /// </summary>
    [DataClass("EgaisBalanceDocumentStatus")]
    [EnumClass]
    public class EgaisBalanceDocumentStatus : LocalizableName<EgaisBalanceDocumentStatus>, EgaisEditableStatus
    {
        /// <summary>
        /// Не было обмена с ЕГАИС
        /// </summary>
        public static readonly EgaisBalanceDocumentStatus NO_ACK = new EgaisBalanceDocumentStatus("NO_ACK", true);

        /// <summary>
        /// Генерация документа
        /// </summary>
        public static readonly EgaisBalanceDocumentStatus TO_SEND = new EgaisBalanceDocumentStatus("TO_SEND", false);

        /// <summary>
        /// Документ отправлен в ЕГАИС (ожидание ответа)
        /// </summary>
        public static readonly EgaisBalanceDocumentStatus SENT = new EgaisBalanceDocumentStatus("SENT", false);

        /// <summary>
        /// Ошибка при отправке документа
        /// </summary>
        public static readonly EgaisBalanceDocumentStatus ERROR_TO_SEND = new EgaisBalanceDocumentStatus("ERROR_TO_SEND", true);

        /// <summary>
        /// Получен ответ на документ
        /// </summary>
        public static readonly EgaisBalanceDocumentStatus REPLY_RECEIVED = new EgaisBalanceDocumentStatus("REPLY_RECEIVED", false);

        /// <summary>
        /// True only for NO_ACK and ERROR_TO_SEND; it is set once in the constructor and read
        /// through Editable.
        /// </summary>
        private readonly bool editable;
        private readonly String __value;
        private readonly String __nameResId;

        /// <summary>
        /// Private, so the five static fields are the only instances; for example SENT gets the
        /// resource id EGAISBALANCEDOCUMENTSTATUS_NAME_SENT.
        /// </summary>
        private EgaisBalanceDocumentStatus(String __value, bool editable)
        {
            this.__value = __value;
            this.__nameResId = "EGAISBALANCEDOCUMENTSTATUS_NAME_" + __value;
            this.editable = editable;
        }

        /// <summary>
        /// Matches the exact constant name, case-sensitively; any other string, null included,
        /// falls to default and throws ArgumentException.
        /// </summary>
        public static EgaisBalanceDocumentStatus Parse(String value)
        {
            switch (value)
            {
                case "NO_ACK":
                    return NO_ACK;
                case "TO_SEND":
                    return TO_SEND;
                case "SENT":
                    return SENT;
                case "ERROR_TO_SEND":
                    return ERROR_TO_SEND;
                case "REPLY_RECEIVED":
                    return REPLY_RECEIVED;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a new array on every read, so a caller that changes it does not affect other
        /// callers.
        /// </summary>
        public static EgaisBalanceDocumentStatus[] VALUES
        {
            get
            {
                return new EgaisBalanceDocumentStatus[] { NO_ACK, TO_SEND, SENT, ERROR_TO_SEND, REPLY_RECEIVED };
            }
        }

        /// <summary>
        /// Returns the same string Parse accepts, so Parse(s._Value) gives back s for each of the
        /// five statuses.
        /// </summary>
        public String _Value { get { return __value; } }

        public override String NameResId { get { return __nameResId; } }

        public Boolean Editable { get { return editable; } }
    }
}

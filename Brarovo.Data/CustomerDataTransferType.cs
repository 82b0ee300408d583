using System;
using Brarovo.Framework.Data;

using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// Тип передачи данных о госте (имени для обращения и номере телефона) внешним системам
    /// </summary>
    [DataClass("CustomerDataTransferType"), EnumClass]
    public class CustomerDataTransferType : LocalizableName<CustomerDataTransferType>

    {
        /// <summary>
        /// Holds the wire string that Parse matches; it also forms the resource key suffix, so
        /// renaming a constant's string changes both parsing and localization.
        /// </summary>
        private readonly string __value;
        /// <summary>
        /// Отправлять имя и телефон
        /// </summary>
        public static readonly CustomerDataTransferType SEND = new CustomerDataTransferType("SEND");
        /// <summary>
        /// Не отправлять имя и телефон
        /// </summary>
        public static readonly CustomerDataTransferType NOT_SEND = new CustomerDataTransferType("NOT_SEND");
        /// <summary>
        /// Отправлять имя и телефон с запросом на возможность редактирования
        /// </summary>
        public static readonly CustomerDataTransferType SEND_N_REQUEST = new CustomerDataTransferType("SEND_N_REQUEST");

        private readonly string __nameResId;

        /// <summary>
        /// Private so the three static fields are the only instances; reference equality between
        /// values therefore holds within one process.
        /// </summary>
        private CustomerDataTransferType(string __value)
        {
            this.__value = __value;
            // For example SEND gives the key "CUSTOMERDATATRANSFERTYPE_NAME_SEND".
            __nameResId = "CUSTOMERDATATRANSFERTYPE_NAME_" + __value;
        }

        /// <summary>
        /// Возвращает константу перечисления по её значению
        /// </summary>
        /// <param name="value">Значение константы перечисления</param>
        public static CustomerDataTransferType Parse(String value)
        {
            // Matching is exact and case-sensitive; "send" or null falls to default and throws.
            switch (value)
            {
                case "SEND":
                    return SEND;
                case "NOT_SEND":
                    return NOT_SEND;
                case "SEND_N_REQUEST":
                    return SEND_N_REQUEST;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a new array on every read, so callers can modify the result without touching the
        /// constants; a new constant must be added here and in Parse.
        /// </summary>
        public static CustomerDataTransferType[] VALUES
        {
            get
            {
                return new[] { SEND, NOT_SEND, SEND_N_REQUEST };
            }
        }
        
        public string _Value
        {
            get 
            {   
                return __value;
            }
        }

        
        public override string NameResId { get { return __nameResId; } }
    }
}

/*
 * Models a closed set of EGAIS operations as a class with static instances instead of an enum. The
 * only values are CONFIRM and UNCONFIRM. Each pairs an upper-case key, used by Parse and ToString,
 * with a differently cased OperationName ("Confirm", "UnConfirm").
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Имя операции.
    /// </summary>
    [DataClassAttribute("EgaisOperationName")]
    [EnumClass]
    public class EgaisOperationName
    {
        #region Поля
        /// <summary>
        /// Имя операции.
        /// </summary>
	    private readonly string operationName;
        /// <summary>
        /// This key, not operationName, is what Parse matches and ToString returns.
        /// </summary>
        private readonly string __value;
        #endregion

        public static readonly EgaisOperationName CONFIRM = new EgaisOperationName("CONFIRM", "Confirm");
        public static readonly EgaisOperationName UNCONFIRM = new EgaisOperationName("UNCONFIRM", "UnConfirm");

        #region Конструкторы
        /// <summary>
        /// Private, so the two static fields are the only instances code outside the class can
        /// obtain.
        /// </summary>
        private EgaisOperationName(string _value, string operationName)
        {
            this.__value = _value;
            this.operationName = operationName;
        }
        #endregion

        #region Методы
        /// <summary>
        /// Получение операции по её строковому значению.
        /// </summary>
        public static EgaisOperationName Parse(string value)
        {
            // Case-sensitive match on the key: Parse("Confirm") throws. Null or any unknown text
            // reaches the default branch and throws ArgumentException.
            switch (value)
            {
                case "CONFIRM":
                    return CONFIRM;
                case "UNCONFIRM":
                    return UNCONFIRM;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns the key, so Parse(op.ToString()) returns the same instance op.
        /// </summary>
        public override string ToString()
        {
            return __value;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Все операции.
        /// </summary>
        public static EgaisOperationName[] VALUES
        {
            // Creates a fresh array per call, so callers may modify it safely. Adding an operation
            // requires updating both this list and Parse.
            get { return new EgaisOperationName[] { CONFIRM, UNCONFIRM }; }
        }

        public string _Value
        {
            get { return __value; }
        }

        /// <summary>
        /// Имя операции.
        /// </summary>
        public String OperationName
        {
            get { return operationName; }
        }
        #endregion
    }
}

/*
 * Models a closed set of EGAIS document types as a class rather than an enum. A private
 * constructor and static instances mean the only values are WAYBILL and WAYBILLTICKET. Each
 * instance carries an upper-case key, used by Parse and ToString, and a separately cased DocType
 * string.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Типы документов ЕГАИС.
    /// </summary>
    [DataClassAttribute("EgaisDocType")] 
    [EnumClass]
    public class EgaisDocType
    {
        #region Поля
        /// <summary>
        /// Тип документа.
        /// </summary>
        private readonly String docType;
        /// <summary>
        /// The key is what Parse matches and what ToString and _Value return. For WAYBILLTICKET it
        /// differs in case from docType ("WAYBILLTICKET" versus "WayBillTicket").
        /// </summary>
        private readonly string __value;
        #endregion

        public static readonly EgaisDocType WAYBILL = new EgaisDocType("WAYBILL", "WAYBILL");
        public static readonly EgaisDocType WAYBILLTICKET = new EgaisDocType("WAYBILLTICKET", "WayBillTicket");

        #region Конструкторы
        /// <summary>
        /// Being private, code outside the class cannot create values beyond the two static fields.
        /// </summary>
        private EgaisDocType(string _value, string docType)
        {
            this.__value = _value;
            this.docType = docType;
        }
        #endregion

        #region Методы
        /// <summary>
        /// Получение типа документа по его строковому значению.
        /// </summary>
        public static EgaisDocType Parse(string value)
        {
            // Matching is exact and case-sensitive on the key, so Parse("WayBillTicket") throws. A
            // null or unknown string falls to the default branch and throws ArgumentException.
            switch (value)
            {
                case "WAYBILL":
                    return WAYBILL;
                case "WAYBILLTICKET":
                    return WAYBILLTICKET;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns the key, so Parse(t.ToString()) yields the same static instance t.
        /// </summary>
        public override string ToString()
        {
            return __value;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Все типы документов.
        /// </summary>
        public static EgaisDocType[] VALUES
        {
            // Builds a new array on every call, so a caller that edits it does not affect others.
            // A new constant must be added both here and in Parse.
            get { return new EgaisDocType[] { WAYBILL, WAYBILLTICKET }; }
        }

        public string _Value
        {
            get { return __value; }
        }

        /// <summary>
        /// Тип документа.
        /// </summary>
        public String DocType
        {
            get { return docType; }
        }
        #endregion
    }
}

/*
 * Defines the thirteen placeholders a document numbering template may contain. Each is a singleton
 * pairing a parse key with the literal token written in the template, such as "#" for the counter
 * or "{yyyy}" for a four-digit year. As in the other enum-style classes, it builds a localisation
 * resource id from the key, exposes Parse for key lookup and exposes VALUES for enumeration.
 * Symbol is what appears in a template, while the key is what Parse accepts, so the two are not
 * interchangeable.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Элементы шаблона нумерации документов
    /// </summary>
    [DataClassAttribute("DocumentNumberTemplateElement")]
    [EnumClassAttribute]
    public class DocumentNumberTemplateElement : LocalizableName<DocumentNumberTemplateElement>
    {
        /// <summary>
        /// Автоинкремент
        /// </summary>
        public static readonly DocumentNumberTemplateElement AUTOINCREMENT = new DocumentNumberTemplateElement("AUTOINCREMENT", "#");
        /// <summary>
        /// ИД отдела
        /// </summary>
        public static readonly DocumentNumberTemplateElement DEPARTMENT_ID = new DocumentNumberTemplateElement("DEPARTMENT_ID", "{D}");
        /// <summary>
        /// Год в формате 'yy'
        /// </summary>
        public static readonly DocumentNumberTemplateElement YEAR_SHORT = new DocumentNumberTemplateElement("YEAR_SHORT", "{yy}");
        /// <summary>
        /// Год в формате 'yyyy'
        /// </summary>
        public static readonly DocumentNumberTemplateElement YEAR_LONG = new DocumentNumberTemplateElement("YEAR_LONG", "{yyyy}");
        /// <summary>
        /// Месяц в формате 'm'
        /// </summary>
        public static readonly DocumentNumberTemplateElement MONTH_SHORT = new DocumentNumberTemplateElement("MONTH_SHORT", "{m}");
        /// <summary>
        /// Месяц в формате 'mm'
        /// </summary>
        public static readonly DocumentNumberTemplateElement MONTH = new DocumentNumberTemplateElement("MONTH", "{mm}");
        /// <summary>
        /// День в формате 'd'
        /// </summary>
        public static readonly DocumentNumberTemplateElement DAY_SHORT = new DocumentNumberTemplateElement("DAY_SHORT", "{d}");
        /// <summary>
        /// День в формате 'dd'
        /// </summary>
        public static readonly DocumentNumberTemplateElement DAY = new DocumentNumberTemplateElement("DAY", "{dd}");
        /// <summary>
        /// Номер кассы
        /// </summary>
        public static readonly DocumentNumberTemplateElement CASH_NUMBER = new DocumentNumberTemplateElement("CASH_NUMBER", "{cashNum}");
        /// <summary>
        /// Номер смены
        /// </summary>
        public static readonly DocumentNumberTemplateElement SESSION_NUMBER = new DocumentNumberTemplateElement("SESSION_NUMBER", "{sessionNum}");
        /// <summary>
        /// Номер заказа
        /// </summary>
        public static readonly DocumentNumberTemplateElement ORDER_NUMBER = new DocumentNumberTemplateElement("ORDER_NUMBER", "{orderNum}");
        /// <summary>
        /// Номер заказа на доставку
        /// </summary>
        public static readonly DocumentNumberTemplateElement DELIVERY_NUMBER = new DocumentNumberTemplateElement("DELIVERY_NUMBER", "{deliveryNum}");
        /// <summary>
        /// Номер входящей накладной
        /// </summary>
        public static readonly DocumentNumberTemplateElement INVOICE_NUMBER = new DocumentNumberTemplateElement("INVOICE_NUMBER", "{invoiceNumber}");

        /// <summary>
        /// Token as it appears in a template. Only AUTOINCREMENT uses a bare character; every other
        /// token is wrapped in braces. The braces keep short tokens from being substrings of long
        /// ones: "{m}" does not occur inside "{mm}", nor "{yy}" inside "{yyyy}". The "####" default
        /// in DocumentNumberingSettings consists only of this "#" symbol.
        /// </summary>
        private readonly string symbol;

        private readonly String __value;
        private readonly String __nameResId;
        /// <summary>
        /// Private, so the thirteen static fields are the only instances. Adding an element means
        /// adding a field, a Parse case and a VALUES entry.
        /// </summary>
        private DocumentNumberTemplateElement(String __value, String symbol)
        {
            this.__value = __value;
            // For example, "DAY" yields "DOCUMENTNUMBERTEMPLATEELEMENT_NAME_DAY".
            this.__nameResId = "DOCUMENTNUMBERTEMPLATEELEMENT_NAME_" + __value;
            this.symbol = symbol;
        }

        public String _Value
        {
            get
            {
                return __value;
            }
        }
        public override String NameResId
        {
            get
            {
                return __nameResId;
            }
        }

        /// <summary>
        /// Разбор строкового представления. 
        /// Если не удалось разобрать, метод бросает ArgumentException
        /// </summary>
        public static DocumentNumberTemplateElement Parse(String value)
        {
            // Takes the key, not the symbol. Parse("YEAR_LONG") returns YEAR_LONG, while
            // Parse("{yyyy}") throws ArgumentException.
            switch (value)
            {
                case "AUTOINCREMENT" :
                    return AUTOINCREMENT;
                case "DEPARTMENT_ID" :
                    return DEPARTMENT_ID;
                case "YEAR_SHORT" :
                    return YEAR_SHORT;
                case "YEAR_LONG" :
                    return YEAR_LONG;
                case "MONTH_SHORT" :
                    return MONTH_SHORT;
                case "MONTH" :
                    return MONTH;
                case "DAY_SHORT" :
                    return DAY_SHORT;
                case "DAY" :
                    return DAY;
                case "CASH_NUMBER" :
                    return CASH_NUMBER;
                case "SESSION_NUMBER" :
                    return SESSION_NUMBER;
                case "ORDER_NUMBER" :
                    return ORDER_NUMBER;
                case "DELIVERY_NUMBER" :
                    return DELIVERY_NUMBER;
                case "INVOICE_NUMBER" :
                    return INVOICE_NUMBER;
                default :
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Список всех определенных констант
        /// </summary>
        public static DocumentNumberTemplateElement[] VALUES
        {
            get
            {
                // Lists the constants in declaration order and creates a fresh array on each call,
                // so callers cannot alter a shared list.
                return new DocumentNumberTemplateElement[] {
                    AUTOINCREMENT,
                    DEPARTMENT_ID,
                    YEAR_SHORT,
                    YEAR_LONG,
                    MONTH_SHORT,
                    MONTH,
                    DAY_SHORT,
                    DAY,
                    CASH_NUMBER,
                    SESSION_NUMBER,
                    ORDER_NUMBER,
                    DELIVERY_NUMBER,
                    INVOICE_NUMBER
                };
            }
        }

        /// <summary>
        /// Соответствующая элементу замена
        /// </summary>
        public string Symbol
        {
            // Read-only; the token is fixed when the singleton is built.
            get
            {
                return symbol;
            }
        }
    }
}

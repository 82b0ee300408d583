using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Типы действий после печати кухонного бланка
    /// </summary>
    [DataClass("ActionAfterPrintType")]
    [EnumClass]
    public class ActionAfterPrintType : LocalizableName<ActionAfterPrintType>
    {
        #region enum constants

        /// <summary>
        /// Промежуточный заказ
        /// </summary>
        public static readonly ActionAfterPrintType ORDERPAGE = new ActionAfterPrintType("ORDERPAGE");

        /// <summary>
        /// Предыдущая страница
        /// </summary>
        public static readonly ActionAfterPrintType PREVIOUSPAGE = new ActionAfterPrintType("PREVIOUSPAGE");

        /// <summary>
        /// Заблокировать кассу
        /// </summary>
        public static readonly ActionAfterPrintType BLOCKPAGE = new ActionAfterPrintType("BLOCKPAGE");

        /// <summary>
        /// Страница со счётом
        /// </summary>
        public static readonly ActionAfterPrintType CASHPAGE = new ActionAfterPrintType("CASHPAGE");

        #endregion

        /// <summary>
        /// Константы перечисления ActionAfterPrintType
        /// </summary>
        public static ActionAfterPrintType[] VALUES => new[] {
			ORDERPAGE,
			PREVIOUSPAGE,
			BLOCKPAGE,
			CASHPAGE
		};

        private readonly string __value;

        private readonly string __nameResId;

        /// <summary>
        /// Builds the resource key from the code value. CASHPAGE gives
        /// "ACTIONAFTERPRINTTYPE_NAME_CASHPAGE". These values have no underscore (PREVIOUSPAGE),
        /// unlike ActionAfterPaymentType (PREVIOUS_PAGE). The two sets share no strings, so a value
        /// from one cannot be parsed by the other.
        /// </summary>
        private ActionAfterPrintType(string __value)
        {
            this.__value = __value;
            __nameResId = "ACTIONAFTERPRINTTYPE_NAME_" + __value;
        }

        /// <summary>
        /// Внутреннее значение константы перечисления
        /// </summary>
        /// <remarks>Это poperty "для внутреннего использования" и не должно использоваться явно</remarks>
        public string _Value => __value;

        public override string NameResId => __nameResId;

        /// <summary>
        /// Case-sensitive match on the code value. Unknown strings and null throw
        /// ArgumentException.
        /// </summary>
        public static ActionAfterPrintType Parse(string value)
        {
            switch (value)
            {
                case "ORDERPAGE": return ORDERPAGE;
                case "PREVIOUSPAGE": return PREVIOUSPAGE;
                case "BLOCKPAGE": return BLOCKPAGE;
                case "CASHPAGE": return CASHPAGE;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }
    }
}

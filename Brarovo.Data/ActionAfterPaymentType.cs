using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Типы действий после формирования пречека или счёта
    /// </summary>
    [DataClass("ActionAfterPaymentType")]
    [EnumClass]
    public class ActionAfterPaymentType : LocalizableName<ActionAfterPaymentType>
    {
        /// <summary>
        /// Переход на предыдущую страницу (в большинстве случаев - заказ)
        /// </summary>
        public static readonly ActionAfterPaymentType PREVIOUS_PAGE = new ActionAfterPaymentType("PREVIOUS_PAGE");

        /// <summary>
        /// Блокировка кассы
        /// </summary>
        public static readonly ActionAfterPaymentType BLOCK_PAGE = new ActionAfterPaymentType("BLOCK_PAGE");

        private readonly string __value;

        private readonly string __nameResId;

        /// <summary>
        /// Константы перечисления ActionAfterPaymentType
        /// </summary>
        public static ActionAfterPaymentType[] VALUES => new[]
        {
            PREVIOUS_PAGE, BLOCK_PAGE
        };

        /// <summary>
        /// Внутреннее значение константы перечисления
        /// </summary>
        /// <remarks>Это poperty "для внутреннего использования" и не должно использоваться явно</remarks>
        public string _Value => __value;

        /// <summary>
        /// A resource key, not display text.
        /// </summary>
        public override string NameResId => __nameResId;

        /// <summary>
        /// Builds the resource key from the code value. BLOCK_PAGE gives
        /// "ACTIONAFTERPAYMENTTYPE_NAME_BLOCK_PAGE", so renaming a value also renames its key.
        /// </summary>
        private ActionAfterPaymentType(string __value)
        {
            this.__value = __value;
            __nameResId = "ACTIONAFTERPAYMENTTYPE_NAME_" + __value;
        }

        /// <summary>
        /// Case-sensitive match. Unknown strings and null throw ArgumentException.
        /// </summary>
        public static ActionAfterPaymentType Parse(string value)
        {
            switch (value)
            {
                case "PREVIOUS_PAGE": return PREVIOUS_PAGE;
                case "BLOCK_PAGE": return BLOCK_PAGE;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }
    }
}

using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Действия при нарушениях точности весов
    /// </summary>
    [DataClass("AllowableDeviationAction")]
    [EnumClass]
    public class AllowableDeviationAction : LocalizableName<AllowableDeviationAction>
    {
        /// <summary>
        /// Не оповещать о нарушениях
        /// </summary>
        public static readonly AllowableDeviationAction NOT_NOTIFY = new AllowableDeviationAction("NOT_NOTIFY");

        /// <summary>
        /// Оповещать об отличиях
        /// </summary>
        public static readonly AllowableDeviationAction NOTIFY = new AllowableDeviationAction("NOTIFY");

        /// <summary>
        /// Отключить при отличии
        /// </summary>
        public static readonly AllowableDeviationAction DISABLE = new AllowableDeviationAction("DISABLE");

        /// <summary>
        /// Отключить при превышении
        /// </summary>
        public static readonly AllowableDeviationAction DISABLE_GREATER = new AllowableDeviationAction("DISABLE_GREATER");

        /// <summary>
        /// Константы перечисления AllowableDeviationAction
        /// </summary>
        public static AllowableDeviationAction[] VALUES => new[] {
			NOT_NOTIFY,
			NOTIFY,
			DISABLE,
			DISABLE_GREATER
		};

        /// <summary>
        /// Code value stored and parsed. It also forms part of the resource key.
        /// </summary>
        private readonly string __value;

        private readonly string __nameResId;

        /// <summary>
        /// Builds the resource key from the code value. DISABLE_GREATER gives
        /// "ALLOWABLEDEVIATIONACTION_NAME_DISABLE_GREATER", so renaming a value also renames its
        /// key.
        /// </summary>
        private AllowableDeviationAction(string __value)
        {
            this.__value = __value;
            __nameResId = "ALLOWABLEDEVIATIONACTION_NAME_" + __value;
        }

        /// <summary>
        /// Внутреннее значение константы перечисления
        /// </summary>
        /// <remarks>Это poperty "для внутреннего использования" и не должно использоваться явно</remarks>
        public string _Value => __value;

        public override string NameResId => __nameResId;

        /// <summary>
        /// Exact, case-sensitive match. "notify", null or any other string throws
        /// ArgumentException. A new constant needs a case here and an entry in VALUES.
        /// </summary>
        public static AllowableDeviationAction Parse(string value)
        {
            switch (value)
            {
                case "NOT_NOTIFY": return NOT_NOTIFY;
                case "NOTIFY": return NOTIFY;
                case "DISABLE": return DISABLE;
                case "DISABLE_GREATER": return DISABLE_GREATER;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }
    }
}

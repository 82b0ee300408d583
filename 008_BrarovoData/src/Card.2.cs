using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Дисконтная карта.
    /// </summary>
    [RootEntity]
    [DataClass("DiscountCard")]
    public class DiscountCard : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// Для внутреннего использования при десериализации.
        /// </summary>
        [UsedImplicitly]
        //NOTE!!! NEVER DELETE!!!
        protected DiscountCard() { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public DiscountCard(Guid id, LocalizableValue name, Card card) : base(id, name) { this.card = card; }

        private DiscountCardType type;
        /// <summary>
        /// The Card setter throws ArgumentNullException on null; constructors and deserialization
        /// assign this field directly.
        /// </summary>
        [NotNullField]
        private Card card;
        /// <summary>
        /// Nothing here sets it, so it stays null until assigned through PriceCategory.
        /// </summary>
        private ClientPriceCategory priceCategory;

        /// <summary>
        /// Тип дисконтной карты.
        /// </summary>
        public DiscountCardType /*!*/Type { get { return type; } set { type = value; } }
        /// <summary>
        /// Карта, из которой берется номер магнитной карточки.
        /// </summary>
        public Card /*!*/Card { get { return card; } set { if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); card = value; } }
        /// <summary>
        /// Категория цен, соответствующая карте
        /// </summary>
        public ClientPriceCategory /*?*/PriceCategory { get { return priceCategory; } set { priceCategory = value; } }
    }

    /// <summary>
    /// Тип дисконтной карты
    /// </summary>
    [DataClass("DiscountCardMode")]
    [EnumClass]
    public class DiscountCardMode : LocalizableName<DiscountCardMode>
    {
        /// <summary>
        /// This string is the key Parse matches and the base of the resource id, so renaming a
        /// value changes both.
        /// </summary>
        private readonly string/*!*/ __value;
        private readonly string/*!*/ __nameResId;

        /// <summary>
        /// Private, so no other class can create modes; a new mode needs a static field plus
        /// matching entries in Parse and VALUES.
        /// </summary>
        private DiscountCardMode(string/*!*/ __value)
        {
            this.__value=__value;
            // The id is built from the value, e.g. "PERCENT" gives
            // "DISCOUNTCARDMODE_NAME_PERCENT"; the localized name is looked up by it.
            this.__nameResId = "DISCOUNTCARDMODE_NAME_" + __value;
        }

        /// <summary>
        /// Скидка по магнитной карте в процентах.
        /// </summary>
        public static readonly DiscountCardMode/*!*/ PERCENT = new DiscountCardMode("PERCENT");
        /// <summary>
        /// Скидка по магнитной карте фиксированной суммой, задается при выдаче карты.
        /// </summary>
        public static readonly DiscountCardMode/*!*/ FLEXIBLE_SUM = new DiscountCardMode("FLEXIBLE_SUM");
        /// <summary>
        /// Фиксированная скидка по магнитной карте.
        /// </summary>
        public static readonly DiscountCardMode/*!*/ FIXED_SUM = new DiscountCardMode("FIXED_SUM");

        /// <summary>
        /// Извлечение перечисления из строки
        /// </summary>
        /// <returns></returns>
        public static DiscountCardMode/*!*/ Parse(String/*!*/ value)
        {
            // Exact, case-sensitive match; any other text, null included, falls to default and
            // throws ArgumentException.
            switch (value)
            {
                case "PERCENT":
                    return PERCENT;
                case "FLEXIBLE_SUM":
                    return FLEXIBLE_SUM;
                case "FIXED_SUM":
                    return FIXED_SUM;
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// значения перечисления в виде массива
        /// </summary>
        /// <returns></returns>
        public static DiscountCardMode/*!*/[]/*!*/ VALUES
        {
            get
            {
                // A new array is built on every read, so callers may change it without affecting
                // the modes; the order follows declaration.
                return new DiscountCardMode[]
                           {
                               PERCENT,
                               FLEXIBLE_SUM,
                               FIXED_SUM,
                           };
            }
        }

        /// <summary>
        /// Строковое значение
        /// </summary>
        public string _Value
        {
            get { return __value; }
        }

        /// <summary>
        /// Идентификатор локализованного имени.
        /// </summary>
        public override string NameResId
        {
            get { return __nameResId; }
        }
    }
}

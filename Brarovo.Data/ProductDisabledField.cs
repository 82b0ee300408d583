/*
 * Enum-style class of fourteen product fields, each pairing a string code with a fixed Russian
 * display title. Because the constructor is private, only the static instances exist, and Parse
 * maps a code back to its shared instance. ToString returns the code, which Parse accepts, while
 * Title returns the display text, which Parse does not accept. VALUES lists the constants in
 * declaration order.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Варианты дополнительных действий при отключении которых отключается вся позиция меню
    /// </summary>
    [DataClass("ProductDisabledField"), EnumClass]
    public class ProductDisabledField
    {
        /// <summary>
        /// Display text passed to the constructor; unlike the types built on LocalizableName, it is
        /// a literal rather than a resource id, so it does not vary by locale.
        /// </summary>
        private readonly string title;

        #region enum constants

        /// <summary>
        /// Название
        /// </summary>
        public static readonly ProductDisabledField NAME = new ProductDisabledField("NAME", "Название");

        /// <summary>
        /// Тип номенклатуры
        /// </summary>
        public static readonly ProductDisabledField PRODUCT_TYPE = new ProductDisabledField("PRODUCT_TYPE", "Тип номенклатуры");

        /// <summary>
        /// Группа
        /// </summary>
        public static readonly ProductDisabledField GROUP = new ProductDisabledField("GROUP", "Группа");

        /// <summary>
        /// Артикул
        /// </summary>
        public static readonly ProductDisabledField CODE = new ProductDisabledField("CODE", "Артикул");

        /// <summary>
        /// Единицы измерения
        /// </summary>
        public static readonly ProductDisabledField MEASURE_UNIT = new ProductDisabledField("MEASURE_UNIT", "Единицы измерения");

        /// <summary>
        /// Бухгалтерская категория
        /// </summary>
        public static readonly ProductDisabledField ACCOUNTING_CATEGORY = new ProductDisabledField("ACCOUNTING_CATEGORY", "Бухгалтерская категория");

        /// <summary>
        /// Тип места приготовления
        /// </summary>
        public static readonly ProductDisabledField COOKING_PLACE_TYPE = new ProductDisabledField("COOKING_PLACE_TYPE", "Тип места приготовления");

        /// <summary>
        /// Технологическая карта
        /// </summary>
        public static readonly ProductDisabledField ASSEMBLY_CHART = new ProductDisabledField("ASSEMBLY_CHART", "Технологическая карта");

        /// <summary>
        /// Категория
        /// </summary>
        public static readonly ProductDisabledField CATEGORY = new ProductDisabledField("CATEGORY", "Категория");

        /// <summary>
        /// Фасовки
        /// </summary>
        public static readonly ProductDisabledField CONTAINERS = new ProductDisabledField("CONTAINERS", "Фасовки");

        /// <summary>
        /// Пищевая ценность
        /// </summary>
        public static readonly ProductDisabledField ENERGY = new ProductDisabledField("ENERGY", "Пищевая ценность");

        /// <summary>
        /// Модификаторы
        /// </summary>
        public static readonly ProductDisabledField MODIFIERS = new ProductDisabledField("MODIFIERS", "Модификаторы");

        /// <summary>
        /// НДС
        /// </summary>
        public static readonly ProductDisabledField VAT = new ProductDisabledField("VAT", "НДС");

        /// <summary>
        /// Шкала и размеры
        /// </summary>
        public static readonly ProductDisabledField SCALE_AND_SIZES = new ProductDisabledField("SCALE_AND_SIZES", "Шкала и размеры");

        #endregion

        /// <summary>
        /// Константы перечисления ProductDisabledField
        /// </summary>
        public static ProductDisabledField[] VALUES => new[] {
			NAME,
			PRODUCT_TYPE,
			GROUP,
			CODE,
			MEASURE_UNIT,
			ACCOUNTING_CATEGORY,
			COOKING_PLACE_TYPE,
			ASSEMBLY_CHART,
			CATEGORY,
			CONTAINERS,
			ENERGY,
			MODIFIERS,
			VAT,
			SCALE_AND_SIZES
		};

        /// <summary>
        /// The code string, identical to the constant's field name (for example "ENERGY" for
        /// ENERGY); it is what Parse matches and what ToString returns.
        /// </summary>
        private readonly string __value;

        /// <summary>
        /// Private, so the fourteen static fields are the only instances and reference comparison
        /// identifies a constant.
        /// </summary>
        private ProductDisabledField(string __value, string title)
        {
            this.__value = __value;
            this.title = title;
        }

        /// <summary>
        /// Внутреннее значение константы перечисления
        /// </summary>
        /// <remarks>Это poperty "для внутреннего использования" и не должно использоваться явно</remarks>
        public string _Value => __value;

        /// <summary>
        /// Requires an exact, case-sensitive match against the codes; a title such as NAME.Title, a
        /// lower-case code or null falls to the default branch and throws ArgumentException. Trace:
        /// Parse("VAT") returns the VAT instance, whose Title is the VAT label.
        /// </summary>
        public static ProductDisabledField Parse(string value)
        {
            // The case order follows VALUES; adding a constant needs a new field, a VALUES entry
            // and a case here, or Parse will throw for that constant.
            switch (value)
            {
                case "NAME": return NAME;
                case "PRODUCT_TYPE": return PRODUCT_TYPE;
                case "GROUP": return GROUP;
                case "CODE": return CODE;
                case "MEASURE_UNIT": return MEASURE_UNIT;
                case "ACCOUNTING_CATEGORY": return ACCOUNTING_CATEGORY;
                case "COOKING_PLACE_TYPE": return COOKING_PLACE_TYPE;
                case "ASSEMBLY_CHART": return ASSEMBLY_CHART;
                case "CATEGORY": return CATEGORY;
                case "CONTAINERS": return CONTAINERS;
                case "ENERGY": return ENERGY;
                case "MODIFIERS": return MODIFIERS;
                case "VAT": return VAT;
                case "SCALE_AND_SIZES": return SCALE_AND_SIZES;
                // Unknown codes are not mapped to any fallback, so callers that read stored values
                // must handle this exception.
                default:
                    throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns the code, so Parse(x.ToString()) gives back x for every constant; for example,
        /// "SCALE_AND_SIZES" maps back to SCALE_AND_SIZES.
        /// </summary>
        public override string ToString() => __value;

        /// <summary>
        /// Read-only; there is no reverse lookup from a title to its constant here.
        /// </summary>
        public string Title => title;
    }
}

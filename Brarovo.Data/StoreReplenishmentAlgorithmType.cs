/*
 * Enum-like class for store replenishment algorithms with three shared instances, MAX, PREV and
 * AVERAGE, each built by the private constructor from its string value, which also derives its
 * localization resource id. Parse turns a stored string back into one of these static instances,
 * and VALUES lists them in the same order.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Алгоритм пополнения склада.
    /// </summary>
    [DataClass("StoreReplenishmentAlgorithmType"), EnumClass]
    public class StoreReplenishmentAlgorithmType : LocalizableName<StoreReplenishmentAlgorithmType>
    {
        /// <summary>
        /// Parse and VALUES return these objects, never new ones, so two parses of "MAX" give the
        /// same instance.
        /// </summary>
        public static readonly StoreReplenishmentAlgorithmType MAX = new StoreReplenishmentAlgorithmType("MAX");
        public static readonly StoreReplenishmentAlgorithmType PREV = new StoreReplenishmentAlgorithmType("PREV");
        public static readonly StoreReplenishmentAlgorithmType AVERAGE = new StoreReplenishmentAlgorithmType("AVERAGE");

        private StoreReplenishmentAlgorithmType(string value)
        {
            __value = value;
            // Example: "PREV" gives the resource id STOREREPLENISHMENTALGORITHMTYPE_NAME_PREV.
            __nameResId = "STOREREPLENISHMENTALGORITHMTYPE_NAME_" + value;
        }

        ///<summary>
        /// Валидно при вызове Parse
        ///</summary>
        public static StoreReplenishmentAlgorithmType Parse(string value)
        {
            // этот стиль оформления построен на соглашении, что все идентификаторы в enum
            // совпадают со своей строковой репрезентацией
            switch (value)
            {
                case "MAX":
                    return MAX;
                case "PREV":
                    return PREV;
                case "AVERAGE":
                    return AVERAGE;
                // Strings are matched exactly and case-sensitively, so "max" fails; null also
                // reaches this branch.
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        ///<summary>
        /// Все возможные значения
        ///</summary>
        public static StoreReplenishmentAlgorithmType[] VALUES
        {
            get
            {
                // A new array is built per call, so changing it affects neither other callers nor
                // the static fields.
                return new StoreReplenishmentAlgorithmType[]
                {
                    MAX,
                    PREV,
                    AVERAGE
                 };
            }
        }

        private readonly string __value;

        /// <summary>
        /// Строковое значение перечисления
        /// </summary>
        public string _Value { get { return __value; } }

        private readonly string __nameResId;

        /// <summary>
        /// Язык-независимый идентификатор ресурса
        /// </summary>
        public override string NameResId { get { return __nameResId; } }
    }
}

/*
 * Enum-like class with exactly three shared instances, each built by the private constructor from
 * its string value, which also derives the localization resource id. Parse maps a stored string
 * back to the matching static field and VALUES lists all three in declaration order, so both hand
 * out these same objects and never new ones.
 */
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// Алгоритмы распределения
    /// </summary>
    [DataClass("DistributionAlgorithmType"), EnumClass]
    public class DistributionAlgorithmType : LocalizableName<DistributionAlgorithmType>
    {
        private DistributionAlgorithmType(string value)
        {
            __value = value;
            // Example: the value DISTRIBUTION_BY_SUM gives the resource id
            // DISTRIBUTIONALGORITHMTYPE_NAME_DISTRIBUTION_BY_SUM.
            __nameResId = "DISTRIBUTIONALGORITHMTYPE_NAME_" + value;
        }

        ///<summary>
        /// Валидно при вызове Parse
        ///</summary>
        public static DistributionAlgorithmType Parse(string value)
        {
            // этот стиль оформления построен на соглашении, что все идентификаторы в enum
            // совпадают со своей строковой репрезентацией
            switch(value) 
            { 
                case "DISTRIBUTION_BY_SUM": 
                    return DISTRIBUTION_BY_SUM; 
                case "DISTRIBUTION_BY_AMOUNT": 
                    return DISTRIBUTION_BY_AMOUNT; 
                case "DISTRIBUTION_NOT_SPECIFIED": 
                    return DISTRIBUTION_NOT_SPECIFIED; 
                // Matching is exact and case-sensitive; a null input also lands here and yields
                // the message with nothing after the colon.
                default: 
                    throw new System.ArgumentException("Undefined enum constant:" + value); 
            } 
        }

        ///<summary>
        /// Все возможные значения
        ///</summary>
        public static DistributionAlgorithmType[] VALUES 
        {
            get {
                // A fresh array is built on each call, so a caller that changes it does not change
                // what later callers get.
                return new []{ 
                    DISTRIBUTION_BY_SUM, 
                    DISTRIBUTION_BY_AMOUNT, 
                    DISTRIBUTION_NOT_SPECIFIED 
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

        /// <summary>
        /// Adding a constant means adding it here, to the Parse switch and to VALUES; Parse is not
        /// driven by these fields.
        /// </summary>
        public static readonly DistributionAlgorithmType DISTRIBUTION_BY_SUM = new DistributionAlgorithmType("DISTRIBUTION_BY_SUM");

        public static readonly DistributionAlgorithmType DISTRIBUTION_BY_AMOUNT = new DistributionAlgorithmType("DISTRIBUTION_BY_AMOUNT");

        public static readonly DistributionAlgorithmType DISTRIBUTION_NOT_SPECIFIED = new DistributionAlgorithmType("DISTRIBUTION_NOT_SPECIFIED");
    }
}

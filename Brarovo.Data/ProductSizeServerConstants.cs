/*
 * An enum-like class with a single value, INSTANCE, holding defaults that do not depend on
 * database state: a comment, a default scale and size, and an amount factor. The private
 * constructor means no other values can exist. Parse, VALUES and ToString map between the instance
 * and its name string.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Показатели для значений, которые не зависят от состояния базы (по крайней мере, в нашей модели - обязательно реализуемы как константы)
    /// </summary>
    [EnumClass]
    [DataClass("ProductSizeServerConstants")]
    public class ProductSizeServerConstants
    {
        /// <summary>
        /// Both the default scale and the default size are null, and the amount factor is 1M. Its
        /// comment text says these defaults are for ordinary document lines that take no dish size.
        /// </summary>
        public static readonly ProductSizeServerConstants INSTANCE = new ProductSizeServerConstants("INSTANCE", "Константы для обычных строк документов --- в которых не поддерживается указание размера блюда", null, null, 1M);

        private readonly String comment;
        private readonly ProductScale defaultProductScale;
        private readonly ProductSize defaultProductSize;

        [HasDefaultValue]
        private readonly decimal defaultAmountFactor;

        /// <summary>
        /// Matches only the exact, case-sensitive text "INSTANCE". Any other string, including
        /// "instance" or null, throws ArgumentException.
        /// </summary>
        public static ProductSizeServerConstants Parse(string value)
        {
            if (value == "INSTANCE")
            {
                return INSTANCE;
            }
            throw new ArgumentException("Undefined enum constant:" + value);
        }

        /// <summary>
        /// Builds a new array on each read, so a caller that changes its copy leaves other callers'
        /// arrays intact.
        /// </summary>
        public static ProductSizeServerConstants[] VALUES
        {
            get
            {
                return new ProductSizeServerConstants[]{INSTANCE};}
        }

        private readonly String __value;

        public string _Value
        {
            get { return __value; }
        }

        /// <summary>
        /// Returns the constant's name, so Parse(INSTANCE.ToString()) gives back INSTANCE.
        /// </summary>
        public override String ToString()
        {
            return __value;
        }

        private ProductSizeServerConstants(String __value, String comment, ProductScale defaultProductScale, ProductSize defaultProductSize, decimal defaultAmountFactor) 
        {
            this.__value = __value;
            this.comment = comment;
            this.defaultProductScale = defaultProductScale;
            this.defaultProductSize = defaultProductSize;
            this.defaultAmountFactor = defaultAmountFactor;
        }

        public String Comment
        {
            get { return comment; }
        }

        public ProductScale DefaultProductScale
        {
            get { return defaultProductScale; }
        }

        public ProductSize DefaultProductSize
        {
            get { return defaultProductSize; }
        }

        public decimal DefaultAmountFactor
        {
            get { return defaultAmountFactor; }
        }
    }
}

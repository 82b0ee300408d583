using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    /// <summary>
    /// Учет НДС
    /// </summary>
    [DataClass("VatAccounting"), EnumClass]
    public class VatAccounting : LocalizableName<VatAccounting>
    {
        /// <summary>
        /// The resource id is built from the value, so "VAT_INCLUDED_IN_PRICE" gives
        /// "VATACCOUNTING_NAME_VAT_INCLUDED_IN_PRICE"; renaming a constant changes its resource
        /// key.
        /// </summary>
        private VatAccounting(string value)
        {
            this.__value = value;
            this.__nameResId = "VATACCOUNTING_NAME_" + value;
        }

        ///<summary>
        /// Валидно при вызове Parse
        ///</summary>
        public static VatAccounting Parse(string value)
        {
            // этот стиль оформления построен на соглашении, что все идентификаторы в enum
            // совпадают со своей строковой репрезентацией
            switch(value) 
            { 
                // Matching is exact and case-sensitive; null or any other string reaches the
                // default branch and throws.
                case "VAT_INCLUDED_IN_PRICE": 
                    return VAT_INCLUDED_IN_PRICE; 
                case "VAT_NOT_INCLUDED_IN_PRICE": 
                    return VAT_NOT_INCLUDED_IN_PRICE; 
                default: 
                    throw new System.ArgumentException("Undefined enum constant:" + value); 
            } 
        }

        ///<summary>
        /// Все возможные значения
        ///</summary>
        public static VatAccounting[] VALUES
        {
            get
            {
                // A new array is returned on each call, so callers changing it do not affect the
                // shared instances.
                return new VatAccounting[]
                { 
                    VAT_INCLUDED_IN_PRICE, 
                    VAT_NOT_INCLUDED_IN_PRICE
                 };
            }
        }

        private readonly string __value;

        /// <summary>
        /// Строковое значение перечисления
        /// </summary>
        public string _Value { get { return this.__value; } }

        private readonly string __nameResId;

        /// <summary>
        /// Язык-независимый идентификатор ресурса
        /// </summary>
        public override string NameResId { get { return this.__nameResId; } }
        

        /// <summary>
        /// Each value is a single shared instance, so instances can be compared by reference.
        /// </summary>
        public static readonly VatAccounting VAT_INCLUDED_IN_PRICE = new VatAccounting("VAT_INCLUDED_IN_PRICE");

        public static readonly VatAccounting VAT_NOT_INCLUDED_IN_PRICE = new VatAccounting("VAT_NOT_INCLUDED_IN_PRICE");

    }
}

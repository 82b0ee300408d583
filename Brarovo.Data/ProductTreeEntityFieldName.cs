/*
 * Defines a closed set of eleven named constants, each pairing an upper-case constant string with
 * a camel-case field name, used like an enum but as a class. The class creates instances only
 * through its private constructor, in the static readonly fields. Code that gets values through
 * Parse or those fields can therefore compare them by reference. Parse maps the constant string
 * back to the shared instance, and VALUES lists all of them in declaration order. ToString and
 * _Value return the constant string, while FieldName returns the camel-case form.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("ProductTreeEntityFieldName")]
    [global::Brarovo.Framework.Data.EnumClassAttribute()]
	public class ProductTreeEntityFieldName
	{
		/// <summary>
		/// Camel-case name, for example "taxCategory" for TAX_CATEGORY; readable only through
		/// FieldName, and Parse never matches against it.
		/// </summary>
		private readonly string fieldName;
		/// <summary>
		/// Constant string that Parse matches and that both ToString and _Value return.
		/// </summary>
		private readonly string __value;

		/// <summary>
		/// Private, so the static fields below are the only instances this class creates.
		/// </summary>
		private ProductTreeEntityFieldName(string __value, string fieldName)
		{
			this.__value = __value;
			this.fieldName = fieldName;
		}

		/// <summary>
		/// Exact, case-sensitive match on the constant string. Parse("CATEGORY") returns the
		/// CATEGORY instance, while "category" (the field-name form) falls to the default branch
		/// and throws ArgumentException. A null value also reaches the default branch and gives the
		/// message with nothing after the colon.
		/// </summary>
		public static ProductTreeEntityFieldName Parse(string value)
		{
			switch (value)
			{
					case "TAX_CATEGORY": return TAX_CATEGORY;
					case "PRICE_MARKUP_PERCENT": return PRICE_MARKUP_PERCENT;
					case "IS_FIXED_PRICE": return IS_FIXED_PRICE;
					case "MARKUP_SETTINGS": return MARKUP_SETTINGS;
					case "CATEGORY": return CATEGORY;
					case "ACCOUNTING_CATEGORY": return ACCOUNTING_CATEGORY;
					case "ALCOHOL_CLASS": return ALCOHOL_CLASS;
					case "MINIMAL_STORE_BALANCE_LEVELS": return MINIMAL_STORE_BALANCE_LEVELS;
					case "MAXIMUM_STORE_BALANCE_LEVELS": return MAXIMUM_STORE_BALANCE_LEVELS;
					case "DEFAULT_MAXIMUM_STORE_BALANCE_LEVEL": return DEFAULT_MAXIMUM_STORE_BALANCE_LEVEL;
					case "DEFAULT_MINIMUM_STORE_BALANCE_LEVEL": return DEFAULT_MINIMUM_STORE_BALANCE_LEVEL;
				default:
				    throw new global::System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Builds a new array on every get, so a caller can change the result without affecting any
		/// other caller. The order matches the declarations below. Adding a constant means updating
		/// this list and Parse together.
		/// </summary>
		public static ProductTreeEntityFieldName[] VALUES
		{
			get
			{
				return new ProductTreeEntityFieldName[] {TAX_CATEGORY,PRICE_MARKUP_PERCENT,IS_FIXED_PRICE,MARKUP_SETTINGS,CATEGORY,ACCOUNTING_CATEGORY,ALCOHOL_CLASS,MINIMAL_STORE_BALANCE_LEVELS,MAXIMUM_STORE_BALANCE_LEVELS,DEFAULT_MAXIMUM_STORE_BALANCE_LEVEL,DEFAULT_MINIMUM_STORE_BALANCE_LEVEL};
			}
		}

		/// <summary>
		/// Returns the same string as ToString.
		/// </summary>
		public string _Value
		{
			get { return this.__value; }
		}

		public override string ToString()
		{
			return this.__value;
		}

		public string FieldName
		{
			get { return this.fieldName; }
		}





        /** <summary> Налоговая категория</summary>*/
		public static readonly ProductTreeEntityFieldName TAX_CATEGORY = new ProductTreeEntityFieldName("TAX_CATEGORY", "taxCategory");

        /** <summary> Наценка (%)</summary>*/
		public static readonly ProductTreeEntityFieldName PRICE_MARKUP_PERCENT = new ProductTreeEntityFieldName("PRICE_MARKUP_PERCENT", "priceMarkupPercent");

        /** <summary> флаг фиксированной цены</summary>*/
		public static readonly ProductTreeEntityFieldName IS_FIXED_PRICE = new ProductTreeEntityFieldName("IS_FIXED_PRICE", "isFixedPrice");

        /** <summary> Параметры наценок</summary>*/
		public static readonly ProductTreeEntityFieldName MARKUP_SETTINGS = new ProductTreeEntityFieldName("MARKUP_SETTINGS", "markupSettings");

        /** <summary> Категория</summary>*/
		public static readonly ProductTreeEntityFieldName CATEGORY = new ProductTreeEntityFieldName("CATEGORY", "category");

        /** <summary> Учетная категория</summary>*/
		public static readonly ProductTreeEntityFieldName ACCOUNTING_CATEGORY = new ProductTreeEntityFieldName("ACCOUNTING_CATEGORY", "accountingCategory");

        /** <summary> Группа алкоголя</summary>*/
		public static readonly ProductTreeEntityFieldName ALCOHOL_CLASS = new ProductTreeEntityFieldName("ALCOHOL_CLASS", "alcoholClass");

        /** <summary> Нормы Min остатка на складах</summary>*/
		public static readonly ProductTreeEntityFieldName MINIMAL_STORE_BALANCE_LEVELS = new ProductTreeEntityFieldName("MINIMAL_STORE_BALANCE_LEVELS", "minimalStoreBalanceLevels");

        /** <summary> Нормы Max остатка на складах</summary>*/
		public static readonly ProductTreeEntityFieldName MAXIMUM_STORE_BALANCE_LEVELS = new ProductTreeEntityFieldName("MAXIMUM_STORE_BALANCE_LEVELS", "maximumStoreBalanceLevels");

        /** <summary> Max остаток, устанавливаемый по умолчанию</summary>*/
		public static readonly ProductTreeEntityFieldName DEFAULT_MAXIMUM_STORE_BALANCE_LEVEL = new ProductTreeEntityFieldName("DEFAULT_MAXIMUM_STORE_BALANCE_LEVEL", "defaultMaximumStoreBalanceLevel");

        /** <summary> Min остаток, устанавливаемый по умолчанию</summary>*/
		public static readonly ProductTreeEntityFieldName DEFAULT_MINIMUM_STORE_BALANCE_LEVEL = new ProductTreeEntityFieldName("DEFAULT_MINIMUM_STORE_BALANCE_LEVEL", "defaultMinimumStoreBalanceLevel");

	}
}

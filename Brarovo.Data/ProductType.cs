/*
 * Enum-like class of eight product kinds, each carrying a constant string, a localization resource
 * id, two flags and a numeric code. The localized name is supplied through the LocalizableName
 * base, which reads the overridden NameResId. Parse does an exact string match and returns the
 * shared instance. VALUES builds a fresh array in declaration order on every call.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("ProductType")]
    [global::Brarovo.Framework.Data.EnumClassAttribute()]
	public class ProductType : global::Brarovo.Common.Localization.LocalizableName<ProductType>
	{
		/// <summary>
		/// Among the constants, true only for GOODS and PETROL.
		/// </summary>
		private readonly bool accountable;
		/// <summary>
		/// Among the constants, true only for DISH, PREPARED and MODIFIER.
		/// </summary>
		private readonly bool mayHaveAssemblyCharts;
		/// <summary>
		/// Runs 1 to 8 in declaration order, from GOODS = 1 through RATE = 8.
		/// </summary>
		private readonly int code;
		private readonly string __value;
		/// <summary>
		/// Built once in the constructor by prefixing the constant string, for example
		/// "PRODUCTTYPE_NAME_DISH" for DISH.
		/// </summary>
		private readonly string __nameResId;

		private ProductType(string __value, bool accountable, bool mayHaveAssemblyCharts, int code)
		{
			this.__value = __value;
			this.__nameResId = "PRODUCTTYPE_NAME_" + __value;
			this.accountable = accountable;
			this.mayHaveAssemblyCharts = mayHaveAssemblyCharts;
			this.code = code;
		}

		/// <summary>
		/// Matching is case-sensitive, so "dish" or null throws ArgumentException instead of
		/// returning DISH.
		/// </summary>
		public static ProductType Parse(string value)
		{
			switch (value)
			{
					case "GOODS": return GOODS;
					case "DISH": return DISH;
					case "PREPARED": return PREPARED;
					case "SERVICE": return SERVICE;
					case "MODIFIER": return MODIFIER;
					case "OUTER": return OUTER;
					case "PETROL": return PETROL;
					case "RATE": return RATE;
				default:
				    throw new global::System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static ProductType[] VALUES
		{
			get
			{
				return new ProductType[] {GOODS,DISH,PREPARED,SERVICE,MODIFIER,OUTER,PETROL,RATE};
			}
		}

		public string _Value
		{
			get { return this.__value; }
		}

		public override string NameResId
		{
			get { return this.__nameResId; }
		}

		public bool Accountable
		{
			get { return this.accountable; }
		}

		public bool MayHaveAssemblyCharts
		{
			get { return this.mayHaveAssemblyCharts; }
		}

		public int Code
		{
			get { return this.code; }
		}





        /** <summary> Товар</summary>*/
		public static readonly ProductType GOODS = new ProductType("GOODS", true, false, 1);

        /** <summary> Блюдо</summary>*/
		public static readonly ProductType DISH = new ProductType("DISH", false, true, 2);

        /** <summary> Полуфабрикат</summary>*/
		public static readonly ProductType PREPARED = new ProductType("PREPARED", false, true, 3);

        /** <summary> Услуга</summary>*/
		public static readonly ProductType SERVICE = new ProductType("SERVICE", false, false, 4);

        /** <summary> Модификатор</summary>*/
		public static readonly ProductType MODIFIER = new ProductType("MODIFIER", false, true, 5);

		public static readonly ProductType OUTER = new ProductType("OUTER", false, false, 6);

        /** <summary> Топливо</summary>*/
		public static readonly ProductType PETROL = new ProductType("PETROL", true, false, 7);

        /** <summary> Тариф</summary>*/
		public static readonly ProductType RATE = new ProductType("RATE", false, false, 8);

	}
}

using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Типы значений, используемые при построении ABC-анализа.
	/// </summary>
	[DataClass("AnalysisFactorType")]
	[EnumClass]
	public class AnalysisFactorType : LocalizableName<AnalysisFactorType>
	{
		/// <summary>
		/// Средняя цена
		/// (сумма со скидками / количество).
		/// </summary>
		public static readonly AnalysisFactorType AVERAGE_PRICE = new AnalysisFactorType("AVERAGE_PRICE", true);

		/// <summary>
		/// Сумма со скидками (в деньгах).
		/// </summary>
		public static readonly AnalysisFactorType SUM = new AnalysisFactorType("SUM", false);

		/// <summary>
		/// Количество.
		/// </summary>
		public static readonly AnalysisFactorType AMOUNT = new AnalysisFactorType("AMOUNT", false);

		/// <summary>
		/// Количество чеков.
		/// </summary>
		public static readonly AnalysisFactorType CHEQUE_AMOUNT = new AnalysisFactorType("CHEQUE_AMOUNT", false);

		/// <summary>
		/// Затраты.
		/// </summary>
		public static readonly AnalysisFactorType COST = new AnalysisFactorType("COST", false);

		/// <summary>
		/// Стоимость блюда.
		/// </summary>
		public static readonly AnalysisFactorType COST_PER_ONE = new AnalysisFactorType("COST_PER_ONE", false);

		/// <summary>
		/// Разница количества. Абсолютная, если в числителе Количество, и абсолютная, если в числителе процентное значение.
		/// </summary>
		public static readonly AnalysisFactorType DELTA_AMOUNT = new AnalysisFactorType("DELTA_AMOUNT", false);

		/// <summary>
		/// Разница среднего чека. Абсолютная, если в числителе Количество, и абсолютная, если в числителе процентное значение.
		/// </summary>
		public static readonly AnalysisFactorType DELTA_AVERAGE_PRICE = new AnalysisFactorType("DELTA_AVERAGE_PRICE", false);

		/// <summary>
		/// Разница стоимости. Абсолютная, если в числителе Количество, и абсолютная, если в числителе процентное значение.
		/// </summary>
		public static readonly AnalysisFactorType DELTA_COST_PER_ONE = new AnalysisFactorType("DELTA_COST_PER_ONE", false);

		/// <summary>
		/// Разница прибыли. Абсолютная, если в числителе Количество, и абсолютная, если в числителе процентное значение.
		/// </summary>
		public static readonly AnalysisFactorType DELTA_PROFIT = new AnalysisFactorType("DELTA_PROFIT", false);

		/// <summary>
		/// Разница суммы. Абсолютная, если в числителе Количество, и абсолютная, если в числителе процентное значение.
		/// </summary>
		public static readonly AnalysisFactorType DELTA_SUM = new AnalysisFactorType("DELTA_SUM", false);

		/// <summary>
		/// Маржинальная прибыль.
		/// </summary>
		public static readonly AnalysisFactorType MAIN_DISHES_PROFIT = new AnalysisFactorType("MAIN_DISHES_PROFIT", false);

		/// <summary>
		/// Сумма без скидок.
		/// </summary>
		public static readonly AnalysisFactorType MARKUP = new AnalysisFactorType("MARKUP", false);

		/// <summary>
		/// Прибыль.
		/// </summary>
		public static readonly AnalysisFactorType PROFIT = new AnalysisFactorType("PROFIT", false);

		/// <summary>
		/// Доля внесенных денег.
		/// </summary>
		public static readonly AnalysisFactorType REENTRANCE = new AnalysisFactorType("REENTRANCE", false);

		/// <summary>
		/// Себестоимость.
		/// </summary>
		public static readonly AnalysisFactorType SALES_COST = new AnalysisFactorType("SALES_COST", false);

		/// <summary>
		/// Доля в сумме (процентах).
		/// </summary>
		public static readonly AnalysisFactorType SIGNIFICANCE = new AnalysisFactorType("SIGNIFICANCE", false);

		/// <summary>
		/// Затраты (в процентах).
		/// </summary>
		public static readonly AnalysisFactorType COST_PERCENT = new AnalysisFactorType("COST_PERCENT", false);

		/// <summary>
		/// Разница количества в процентах.
		/// </summary>
		public static readonly AnalysisFactorType DELTA_AMOUNT_PERCENT = new AnalysisFactorType("DELTA_AMOUNT_PERCENT", false);

		/// <summary>
		/// Разница среднего чека (в процентах).
		/// </summary>
		public static readonly AnalysisFactorType DELTA_AVERAGE_PRICE_PERCENT = new AnalysisFactorType("DELTA_AVERAGE_PRICE_PERCENT", false);

		/// <summary>
		/// Разница стоимости (в процентах).
		/// </summary>
		public static readonly AnalysisFactorType DELTA_COST_PER_ONE_PERCENT = new AnalysisFactorType("DELTA_COST_PER_ONE_PERCENT", false);

		/// <summary>
		/// Разница фудкост (в процентах).
		/// </summary>
		public static readonly AnalysisFactorType DELTA_FOODCOST_PERCENT = new AnalysisFactorType("DELTA_FOODCOST_PERCENT", false);

		/// <summary>
		/// Разница прибыли (в процентах).
		/// </summary>
		public static readonly AnalysisFactorType DELTA_PROFIT_PERCENT = new AnalysisFactorType("DELTA_PROFIT_PERCENT", false);

		/// <summary>
		/// Разница суммы со скидкой (в процентах).
		/// </summary>
		public static readonly AnalysisFactorType DELTA_SUM_PERCENT = new AnalysisFactorType("DELTA_SUM_PERCENT", false);

		/// <summary>
		/// Фудкост (в процентах).
		/// </summary>
		public static readonly AnalysisFactorType FOODCOST_PERCENT = new AnalysisFactorType("FOODCOST_PERCENT", false);

		/// <summary>
		/// Прибыль (в процентах).
		/// </summary>
		public static readonly AnalysisFactorType PROFIT_PERCENT = new AnalysisFactorType("PROFIT_PERCENT", false);

		/// <summary>
		/// Себестоимость (в процентах).
		/// </summary>
		public static readonly AnalysisFactorType SALES_COST_PERCENT = new AnalysisFactorType("SALES_COST_PERCENT", false);

		/// <summary>
		/// Сумма со скидкой (в процентах).
		/// </summary>
		public static readonly AnalysisFactorType SUM_PERCENT = new AnalysisFactorType("SUM_PERCENT", false);

		/// <summary>
		/// Исключение количества.
		/// </summary>
		public static readonly AnalysisFactorType AMOUNT_DEVIATION = new AnalysisFactorType("AMOUNT_DEVIATION", false);

		/// <summary>
		/// True only for AVERAGE_PRICE, whose value is sum over amount and so must be averaged
		/// rather than added across intervals; e.g. prices 10 and 20 give 15, not 30.
		/// </summary>
		private readonly bool averageAggregation;
		private readonly string __value;

		private readonly string __nameResId;

		/// <summary>
		/// Private so the fixed set of instances is the only one; each pairs a code with how its
		/// values combine.
		/// </summary>
		private AnalysisFactorType(string __value, bool averageAggregation)
		{
			this.__value = __value;
			// Localization key is derived from the code, e.g. "SUM" gives
			// "ANALYSISFACTORTYPE_NAME_SUM".
			__nameResId = "ANALYSISFACTORTYPE_NAME_" + __value;
		    this.averageAggregation = averageAggregation;
		}

		/// <summary>
		/// Exact, case-sensitive match on the code; unknown strings and null throw
		/// ArgumentException. A new factor must be added here and to VALUES as well as declared.
		/// </summary>
		public static AnalysisFactorType Parse(string value)
		{
			switch (value)
			{
				case "AVERAGE_PRICE": return AVERAGE_PRICE;
				case "SUM": return SUM;
				case "AMOUNT": return AMOUNT;
				case "CHEQUE_AMOUNT": return CHEQUE_AMOUNT;
				case "COST": return COST;
				case "COST_PER_ONE": return COST_PER_ONE;
				case "DELTA_AMOUNT": return DELTA_AMOUNT;
				case "DELTA_AVERAGE_PRICE": return DELTA_AVERAGE_PRICE;
				case "DELTA_COST_PER_ONE": return DELTA_COST_PER_ONE;
				case "DELTA_PROFIT": return DELTA_PROFIT;
				case "DELTA_SUM": return DELTA_SUM;
				case "MAIN_DISHES_PROFIT": return MAIN_DISHES_PROFIT;
				case "MARKUP": return MARKUP;
				case "PROFIT": return PROFIT;
				case "REENTRANCE": return REENTRANCE;
				case "SALES_COST": return SALES_COST;
				case "SIGNIFICANCE": return SIGNIFICANCE;
				case "COST_PERCENT": return COST_PERCENT;
				case "DELTA_AMOUNT_PERCENT": return DELTA_AMOUNT_PERCENT;
				case "DELTA_AVERAGE_PRICE_PERCENT": return DELTA_AVERAGE_PRICE_PERCENT;
				case "DELTA_COST_PER_ONE_PERCENT": return DELTA_COST_PER_ONE_PERCENT;
				case "DELTA_FOODCOST_PERCENT": return DELTA_FOODCOST_PERCENT;
				case "DELTA_PROFIT_PERCENT": return DELTA_PROFIT_PERCENT;
				case "DELTA_SUM_PERCENT": return DELTA_SUM_PERCENT;
				case "FOODCOST_PERCENT": return FOODCOST_PERCENT;
				case "PROFIT_PERCENT": return PROFIT_PERCENT;
				case "SALES_COST_PERCENT": return SALES_COST_PERCENT;
				case "SUM_PERCENT": return SUM_PERCENT;
				case "AMOUNT_DEVIATION": return AMOUNT_DEVIATION;
			}
			throw new ArgumentException("Undefined enum constant:" + value);
		}

		public static AnalysisFactorType[] VALUES
		{
			// Built fresh on each call and listed in declaration order; keep it in step with Parse
			// when adding factors.
			get { return new []{AVERAGE_PRICE,SUM,AMOUNT,CHEQUE_AMOUNT,COST,COST_PER_ONE,DELTA_AMOUNT,DELTA_AVERAGE_PRICE,DELTA_COST_PER_ONE,DELTA_PROFIT,DELTA_SUM,MAIN_DISHES_PROFIT,MARKUP,PROFIT,REENTRANCE,SALES_COST,SIGNIFICANCE,COST_PERCENT,DELTA_AMOUNT_PERCENT,DELTA_AVERAGE_PRICE_PERCENT,DELTA_COST_PER_ONE_PERCENT,DELTA_FOODCOST_PERCENT,DELTA_PROFIT_PERCENT,DELTA_SUM_PERCENT,FOODCOST_PERCENT,PROFIT_PERCENT,SALES_COST_PERCENT,SUM_PERCENT,AMOUNT_DEVIATION}; }
		}

		public string _Value
		{
			get { return __value; }
		}

		public override string NameResId
		{
			get { return __nameResId; }
		}

	    /// <summary>
	    /// False for every factor except AVERAGE_PRICE, whose values are averaged; all other
	    /// factors are summed across intervals.
	    /// </summary>
	    public bool AverageAggregation
	    {
	        get { return averageAggregation; }
	    }
	}
}

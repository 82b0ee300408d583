using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that aggregates personnel costs information.
	/// </summary>
	/// <includeInCommunications />
	[DataClass("LaborCostsAggregatedInfo")]
	public class LaborCostsAggregatedInfo
	{
		[HasDefaultValue]
		[NotNullField]
		private readonly List<PaymentStrategy> userPaymentStrategies = new List<PaymentStrategy>();
		[HasDefaultValue]
		[NotNullField]
		private readonly List<EmployeeScheduleItem> schedules = new List<EmployeeScheduleItem>();
		[HasDefaultValue]
		private decimal profitFromMonthStart;
		[HasDefaultValue]
		private decimal laborCostFromMonthStart;
		/// <summary>
		/// Unlike the other collections this one has no default and no NotNull mark, so it may be
		/// null and can be replaced through its setter.
		/// </summary>
		private Dictionary<DateInfo, decimal> profitByDate;
		/// <summary>
		/// Per user, a map from day to labour cost; returned live, filled in place.
		/// </summary>
		[HasDefaultValue]
		[NotNullField]
		private readonly Dictionary<User, Dictionary<DateInfo, decimal>> laborCosts = new Dictionary<User, Dictionary<DateInfo, decimal>>();

		/// <summary>
		/// Access modifier: protected so RPC API can construct an instance directly.
		/// </summary>
		/// <remarks>
		/// Construct a new empty <see cref="LaborCostsAggregatedInfo"/> instance.
		/// </remarks>
		protected LaborCostsAggregatedInfo()
		{
		}

		/// <include file='LaborCostsAggregatedInfo.xml' path='doc/constructor[@name="full"]/*' />
		public LaborCostsAggregatedInfo(decimal profitFromMonthStart, decimal laborCostFromMonthStart)
		{
			// Only the month-start totals are set; the lists and laborCosts start empty.
			this.profitFromMonthStart = profitFromMonthStart;
			this.laborCostFromMonthStart = laborCostFromMonthStart;
		}

		/// <summary>
		/// Gets: List of worker's payment modes.
		/// </summary>
		public List<PaymentStrategy> UserPaymentStrategies
		{
			get { return userPaymentStrategies; }
		}

		/// <summary>
		/// Gets: List of schedule's items.
		/// </summary>
		public List<EmployeeScheduleItem> Schedules
		{
			get { return schedules; }
		}

		/// <summary>
		/// Gets: The sum of profit by period and department.
		/// Sets: This value specifies the sum of profit by period and department.
		/// </summary>
		public decimal ProfitFromMonthStart
		{
			get { return profitFromMonthStart; }
			set { profitFromMonthStart = value; }
		}

		/// <summary>
		/// Gets: The sum of labor costs by period and department.
		/// Sets: This value specifies the sum of labor costs by period and department.
		/// </summary>
		public decimal LaborCostFromMonthStart
		{
			get { return laborCostFromMonthStart; }
			set { laborCostFromMonthStart = value; }
		}

		/// <summary>
		/// Gets: The mapping of date time period and profit.
		/// Sets: This value specifies the mapping of date time period and profit.
		/// </summary>
		public Dictionary<DateInfo, decimal> ProfitByDate
		{
			get { return profitByDate; }
			set { profitByDate = value; }
		}

		/// <summary>
		/// Gets: The mapping of date time period and labor costs.
		/// Sets: This value specifies the mapping of date time period and labor costs.
		/// </summary>
		public Dictionary<User, Dictionary<DateInfo, decimal>> LaborCosts
		{
			get { return laborCosts; }
		}
	}
}

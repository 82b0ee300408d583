using Brarovo.CashServer.Services.RmsEntityRazorWrappers;

namespace Brarovo.CashServer.Services.Data.Reports {
	///<summary>
	///Enumeration of different predefined values of DateTimePeriodReportParameter
	///</summary>
	public enum DateTimePeriodReportParameterValue {
		///<summary>
		///CafeSessionValue
		///</summary>
		CafeSession,
		///<summary>
		///CurrentBusinessDayValue
		///</summary>
		BusinessDay,
		///<summary>
		///CurrentDayValue
		///</summary>
		CurrentDay,
		///<summary>
		///CurrentWeekValue
		///</summary>
		CurrentWeek,
		///<summary>
		///CurrentMonthValue
		///</summary>
		CurrentMonth,
		///<summary>
		///CurrentYearValue
		///</summary>
		CurrentYear,
		///<summary>
		///PreviousDayValue
		///</summary>
        PreviousDay,
		///<summary>
		///PreviousWeekValue
		///</summary>
		PreviousWeek,
		///<summary>
		///PreviousMonthValue
		///</summary>
		PreviousMonth,
		///<summary>
		///PreviousYearValue
		///</summary>
		PreviousYear,
	}
}

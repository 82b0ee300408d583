using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// RMS class that contains personnel data.
	/// </summary>
	/// <includeInCommunications />
	[DataClass("PersonalReportRow")]
	public class PersonalReportRow
	{
		private string name;
		private DateTime? bizDate;

		/// <summary>
		/// Not set by the constructor; stays null until assigned.
		/// </summary>
		private List<AttendanceInfoForPeriod> attendancesInfo;

		private EmployeeTransactionsAggregatedInfo moneyInfo;

		/// <summary>
		/// Keyed by AttendanceInfoForPeriod, which has no equality override here, so lookups need
		/// the same instances held in attendancesInfo.
		/// </summary>
		private Dictionary<AttendanceInfoForPeriod, EmployeeTransactionsAggregatedInfo> attendanceMoneyInfos;

		/// <summary>
		/// Access modifier: protected so RPC API can construct an instance directly.
		/// </summary>
		/// <remarks>
		/// Construct a new empty <see cref="PersonalReportRow"/> instance.
		/// </remarks>
		protected PersonalReportRow()
		{
		}

		/// <include file='PersonalReportRow.xml' path='doc/constructor[@name="full"]/*' />
		public PersonalReportRow(string name, DateTime? bizDate, EmployeeTransactionsAggregatedInfo moneyInfo)
		{
			// attendancesInfo and attendanceMoneyInfos are left null by this constructor.
			this.name = name;
			this.bizDate = bizDate;
			this.moneyInfo = moneyInfo;
		}

		/// <summary>
		/// Gets: Report row name.
		/// Sets: his value specifies report row name.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Gets: Test printing date.
		/// Sets: This value specifies test printing date/
		/// </summary>
		public DateTime? BizDate
		{
			get { return bizDate; }
			set { bizDate = value; }
		}
		/// <summary>
		/// Shift types information.
		/// </summary>
		public List<AttendanceInfoForPeriod> AttendancesInfo
		{
			get { return attendancesInfo; }
			set { attendancesInfo = value; }
		}
		/// <summary>
		/// Bonuses and penalzies information based on particuar attendance types.
		/// </summary>
		public EmployeeTransactionsAggregatedInfo MoneyInfo
		{
			get { return moneyInfo; }
			set { moneyInfo = value; }
		}
		/// <summary>
		/// Bonuses and penalties mapping associated with particuar attendance type
		/// </summary>
		public Dictionary<AttendanceInfoForPeriod, EmployeeTransactionsAggregatedInfo> AttendanceMoneyInfos
		{
			get { return attendanceMoneyInfos; }
			set { attendanceMoneyInfos = value; }
		}
	}
}

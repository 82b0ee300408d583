/*
 * Carries the outcome of a system diagnostics pass as flags, text diagnostics, attendance counts
 * and a list of check results. The full constructor fills every value except the check-result
 * list, which can only arrive through its setter, so readers of WatchdogErrorsAndWarnings must
 * allow for null. The parameterless constructor leaves everything at its default: false flags,
 * zero counts and null strings.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("SystemDiagnosticsResult")]
	public class SystemDiagnosticsResult
	{
		public SystemDiagnosticsResult()
		{
		}

		/// <summary>
		/// Copies each argument into its field in parameter order. Because the eleven parameters
		/// include many adjacent bools, swapping two of them still compiles but sets the wrong
		/// warning.
		/// </summary>
		public SystemDiagnosticsResult(bool licenseExpired, string userDataDiagnostics, string periodLengthDiagnostics, bool warnSalesDocuments, bool warnWriteOffDocuments, bool warnNegativeBalance, bool warnBalanceLessThanMin, bool warnSoldModifiers, int overdueAttendancesOfDeletedEmployeesCount, int overdueAttendancesOfNotDeletedEmployeesCount, bool warnCafeSetupPrepayNds)
		{
			this.licenseExpired = licenseExpired;
			this.userDataDiagnostics = userDataDiagnostics;
			this.periodLengthDiagnostics = periodLengthDiagnostics;
			this.warnSalesDocuments = warnSalesDocuments;
			this.warnWriteOffDocuments = warnWriteOffDocuments;
			this.warnNegativeBalance = warnNegativeBalance;
			this.warnBalanceLessThanMin = warnBalanceLessThanMin;
			this.warnSoldModifiers = warnSoldModifiers;
			this.overdueAttendancesOfDeletedEmployeesCount = overdueAttendancesOfDeletedEmployeesCount;
			this.overdueAttendancesOfNotDeletedEmployeesCount = overdueAttendancesOfNotDeletedEmployeesCount;
			this.warnCafeSetupPrepayNds = warnCafeSetupPrepayNds;
		}

		public bool LicenseExpired
		{
			get { return licenseExpired; }
			set { licenseExpired = value; }
		}

		public List<CheckResult> WatchdogErrorsAndWarnings
		{
			get { return watchdogErrorsAndWarnings; }
			set { watchdogErrorsAndWarnings = value; }
		}

		/// <summary>
		/// Null when the object is built by the parameterless constructor or when null was passed
		/// in; any other string is stored exactly as given.
		/// </summary>
		public string UserDataDiagnostics
		{
			get { return userDataDiagnostics; }
			set { userDataDiagnostics = value; }
		}

		public string PeriodLengthDiagnostics
		{
			get { return periodLengthDiagnostics; }
			set { periodLengthDiagnostics = value; }
		}

		public bool WarnSalesDocuments
		{
			get { return warnSalesDocuments; }
			set { warnSalesDocuments = value; }
		}

		public bool WarnWriteOffDocuments
		{
			get { return warnWriteOffDocuments; }
			set { warnWriteOffDocuments = value; }
		}

		public bool WarnNegativeBalance
		{
			get { return warnNegativeBalance; }
			set { warnNegativeBalance = value; }
		}

		public bool WarnBalanceLessThanMin
		{
			get { return warnBalanceLessThanMin; }
			set { warnBalanceLessThanMin = value; }
		}

		public bool WarnSoldModifiers
		{
			get { return warnSoldModifiers; }
			set { warnSoldModifiers = value; }
		}

		/// <summary>
		/// Deleted and not-deleted employees are counted separately, and the class keeps no total,
		/// so a caller that needs one adds both values, e.g. 3 and 5 give 8.
		/// </summary>
		public int OverdueAttendancesOfDeletedEmployeesCount
		{
			get { return overdueAttendancesOfDeletedEmployeesCount; }
			set { overdueAttendancesOfDeletedEmployeesCount = value; }
		}
		public int OverdueAttendancesOfNotDeletedEmployeesCount
		{
			get { return overdueAttendancesOfNotDeletedEmployeesCount; }
			set { overdueAttendancesOfNotDeletedEmployeesCount = value; }
		}

		public bool WarnCafeSetupPrepayNds
		{
			get { return warnCafeSetupPrepayNds; }
			set { warnCafeSetupPrepayNds = value; }
		}

		/// <summary>
		/// Backing fields carry no validation, so the counts may hold any int, including negatives.
		/// </summary>
		private bool licenseExpired;

		private List<CheckResult> watchdogErrorsAndWarnings;

		private string userDataDiagnostics;

		private string periodLengthDiagnostics;
	
		private bool warnSalesDocuments;
	
		private bool warnWriteOffDocuments;
	
		private bool warnNegativeBalance;
	
		private bool warnBalanceLessThanMin;

		private bool warnSoldModifiers;
	
		private int overdueAttendancesOfDeletedEmployeesCount;
		private int overdueAttendancesOfNotDeletedEmployeesCount;

		private bool warnCafeSetupPrepayNds;
	}
}

/*
 * Summary report result whose period and terminal fields go to WeldelixReportTaskResult, while the
 * report rows are collected in a list owned by this object. The list is created together with the
 * object and is readonly, with only a getter, so it is never null and cannot be replaced. No
 * constructor takes rows, so callers add WeldelixSummaryReportItem entries to Report after
 * construction.
 */
using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Результат задачи для получения итогового отчета.
	/// </summary>
	[DataClass( "WeldelixSummaryReportResult" )]
	public class WeldelixSummaryReportResult : WeldelixReportTaskResult {
		/// <summary>
		/// Отчет
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly System.Collections.Generic.List<WeldelixSummaryReportItem> report = new System.Collections.Generic.List<WeldelixSummaryReportItem>();

		protected WeldelixSummaryReportResult() {
		}

		public WeldelixSummaryReportResult( Guid? agentId, long localTime, String name, Guid? taskId, bool success, String message, bool warnings, Guid? deviceId, int merchantId, int locationId, String terminalId, String login, String startTime, String endTime )
			: base( agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login, startTime, endTime ) {
		}

		/// <summary>
		/// Отчет
		/// </summary>
		public System.Collections.Generic.List<WeldelixSummaryReportItem> Report {
			get { return report; }
		}
	}
}

using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Задача для получения итогового отчета.
	/// </summary>
	[DataClass( "WeldelixSummaryReportTask" )]
	public class WeldelixSummaryReportTask : WeldelixTask {
		/// <summary>
		/// Начало запрашиваемого периода
		/// </summary>
		private String startTime;

		/// <summary>
		/// Окончание запрашиваемого периода
		/// </summary>
		private String endTime;

		/// <summary>
		/// Left empty for the RPC layer; the period bounds stay null until set.
		/// </summary>
		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public WeldelixSummaryReportTask() {
		}

		/// <summary>
		/// The period is passed as two strings, the same as in the report result, with no format
		/// check here.
		/// </summary>
		public WeldelixSummaryReportTask( bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, String startTime, String endTime )
			: base( success, id, deviceId, terminalSettings ) {
			this.startTime = startTime;
			this.endTime = endTime;
		}

		/// <summary>
		/// Начало запрашиваемого периода
		/// </summary>
		public String StartTime {
			get { return startTime; }
			set { startTime = value; }
		}

		/// <summary>
		/// Окончание запрашиваемого периода
		/// </summary>
		public String EndTime {
			get { return endTime; }
			set { endTime = value; }
		}
	}
}

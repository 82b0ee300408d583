using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Результат задач, связанных с созданием отчета.
	/// </summary>
	[DataClass( "WeldelixReportTaskResult" )]
	public class WeldelixReportTaskResult : WeldelixTaskResult {
		/// <summary>
		/// Начало запрашиваемого периода
		/// </summary>
		private String startTime;

		/// <summary>
		/// Окончание запрашиваемого периода
		/// </summary>
		private String endTime;

		/// <summary>
		/// Protected so that only the serializer and subclasses build an empty result.
		/// </summary>
		protected WeldelixReportTaskResult() {
		}

		/// <summary>
		/// startTime and endTime are kept as strings exactly as passed; no format is checked or
		/// parsed here.
		/// </summary>
		public WeldelixReportTaskResult( Guid? agentId, long localTime, String name, Guid? taskId, bool success, String message, bool warnings, Guid? deviceId, int merchantId, int locationId, String terminalId, String login, String startTime, String endTime )
			: base( agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId, terminalId, login ) {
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

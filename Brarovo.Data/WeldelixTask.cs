using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Задача, связанная с "Пластик-картой".
	/// </summary>
	[DataClass("WeldelixTask")]
	public class WeldelixTask : AgentTask {
		/// <summary>
		/// Настройки терминала
		/// </summary>
		private WeldelixTerminalSettings terminalSettings;

		/// <summary>
		/// Protected so that only the serializer and subclasses build an empty task.
		/// </summary>
		protected WeldelixTask() {
		}

		/// <summary>
		/// Base class for every card task; success, id and deviceId go to the agent task base.
		/// </summary>
		public WeldelixTask( bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings )
			: base( success, id, deviceId ) {
			this.terminalSettings = terminalSettings;
		}

		/// <summary>
		/// Настройки терминала
		/// </summary>
		public WeldelixTerminalSettings TerminalSettings {
			get { return terminalSettings; }
			set { terminalSettings = value; }
		}
	}
}

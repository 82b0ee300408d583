using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Настройки для задач по работе с "Пластик-картой".
	/// </summary>
	[DataClass( "WeldelixTerminalSettings" )]
	public class WeldelixTerminalSettings {
		/// <summary>
		/// Автономный
		/// </summary>
		private bool standalone;

		/// <summary>
		/// Номер кассы
		/// </summary>
		private String terminalId;

		/// <summary>
		/// Protected so that only the serializer and subclasses build empty settings.
		/// </summary>
		protected WeldelixTerminalSettings() {
		}

		/// <summary>
		/// Each task carries its own copy of these values rather than looking them up.
		/// </summary>
		public WeldelixTerminalSettings( bool standalone, String terminalId ) {
			this.standalone = standalone;
			this.terminalId = terminalId;
		}

		/// <summary>
		/// Автономный
		/// </summary>
		public bool Standalone {
			get { return standalone; }
			set { standalone = value; }
		}

		/// <summary>
		/// Номер кассы
		/// </summary>
		public String TerminalId {
			get { return terminalId; }
			set { terminalId = value; }
		}
	}
}

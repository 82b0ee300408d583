using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Пластик для виртуального драйвера.
	/// </summary>
	[DataClass( "VirtualWeldelixSettings" )]
	public class VirtualWeldelixSettings : WeldelixSettings {
		/// <summary>
		/// Идентификатор кассового аппарата
		/// </summary>
		private String weldelixTerminalId;

		/// <summary>
		/// Protected so that only the serializer and subclasses build empty settings.
		/// </summary>
		protected VirtualWeldelixSettings() {
		}

		/// <summary>
		/// The first seven arguments go to WeldelixSettings; only weldelixTerminalId is added here.
		/// </summary>
		public VirtualWeldelixSettings( String javaDevice, String uri, int merchantId, int locationId, int programId, String login, String password, String weldelixTerminalId )
			: base( javaDevice, uri, merchantId, locationId, programId, login, password ) {
			this.weldelixTerminalId = weldelixTerminalId;
		}

		/// <summary>
		/// Идентификатор кассового аппарата
		/// </summary>
		public String WeldelixTerminalId {
			get { return weldelixTerminalId; }
			set { weldelixTerminalId = value; }
		}
	}
}

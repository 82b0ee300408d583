using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Результат задачи, связанной с "Пластик-картой".
	/// </summary>
	[DataClass( "WeldelixTaskResult" )]
	public class WeldelixTaskResult : AgentOkDeviceResult {
		/// <summary>
		/// Номер кассового центра
		/// </summary>
		private int merchantId;

		/// <summary>
		/// Номер торговой точки
		/// </summary>
		private int locationId;

		/// <summary>
		/// Номер кассы
		/// </summary>
		private String terminalId;

		/// <summary>
		/// Логин
		/// </summary>
		private String login;

		/// <summary>
		/// Protected so that only the serializer and subclasses build an empty result.
		/// </summary>
		protected WeldelixTaskResult() {
		}

		/// <summary>
		/// The first eight arguments go to the agent result base; the four identity fields for the
		/// processing side are stored here.
		/// </summary>
		public WeldelixTaskResult( Guid? agentId, long localTime, String name, Guid? taskId, bool success, String message, bool warnings, Guid? deviceId, int merchantId, int locationId, String terminalId, String login )
			: base( agentId, localTime, name, taskId, success, message, warnings, deviceId ) {
			this.merchantId = merchantId;
			this.locationId = locationId;
			this.terminalId = terminalId;
			this.login = login;
		}

		/// <summary>
		/// Номер кассового центра
		/// </summary>
		public int MerchantId {
			get { return merchantId; }
			set { merchantId = value; }
		}

		/// <summary>
		/// Номер торговой точки
		/// </summary>
		public int LocationId {
			get { return locationId; }
			set { locationId = value; }
		}

		/// <summary>
		/// Номер кассы
		/// </summary>
		public String TerminalId {
			get { return terminalId; }
			set { terminalId = value; }
		}

		/// <summary>
		/// Логин
		/// </summary>
		public String Login {
			get { return login; }
			set { login = value; }
		}
	}
}

using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Информация о сервере и его базе данных, локальная для данного сервера.
	/// Отличается от ServerFingerPrintsInfo более частыми изменениями.
	/// Не рассылается по платформам.
	/// </summary>
	[DataClass("ServerVolatileInfo")]
	public class ServerVolatileInfo {
		private string clientIpAddress;

		private string hostname;

		private int? httpPort;

		private string serverVersion;

		private DateTime? startupDate;

		protected ServerVolatileInfo() {}

		/// <summary>
		/// All values may be null; a null HttpPort or StartupDate means the value is not known.
		/// </summary>
		public ServerVolatileInfo(string clientIpAddress, string hostname, int? httpPort, string serverVersion, DateTime? startupDate) {
			this.clientIpAddress = clientIpAddress;
			this.hostname = hostname;
			this.httpPort = httpPort;
			this.serverVersion = serverVersion;
			this.startupDate = startupDate;
		}

		/// <summary>
		/// IP-адрес данного сервера.
		/// </summary>
		public string ClientIpAddress {
			// The address is kept as a string, and its format is not checked.
			get { return clientIpAddress; }
			set { clientIpAddress = value; }
		}

		/// <summary>
		/// Имя хоста данного сервера.
		/// </summary>
		public string Hostname {
			get { return hostname; }
			set { hostname = value; }
		}

		/// <summary>
		/// Порт данного сервера.
		/// </summary>
		public int? HttpPort {
			// Nullable port; the value is not checked to lie in 1–65535.
			get { return httpPort; }
			set { httpPort = value; }
		}

		/// <summary>
		/// Версия данного сервера.
		/// </summary>
		public string ServerVersion {
			// The version is free-form text and is compared by no code shown here.
			get { return serverVersion; }
			set { serverVersion = value; }
		}

		/// <summary>
		/// Дата & время запуска данного сервера.
		/// </summary>
		public DateTime? StartupDate {
			// Nullable, so code reading it must allow for a start time that has not been recorded.
			get { return startupDate; }
			set { startupDate = value; }
		}
	}
}

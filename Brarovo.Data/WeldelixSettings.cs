using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Настройки драйвера банковских карт Пластик
	/// </summary>
	[DataClass( "WeldelixSettings" )]
	public class WeldelixSettings : DeviceSettings {
		/// <summary>
		/// Адрес процессинга
		/// </summary>
		private String uri;

		/// <summary>
		/// ID кассового центра
		/// </summary>
		private int merchantId;

		/// <summary>
		/// ID торговой точки
		/// </summary>
		private int locationId;

		/// <summary>
		/// ID программы лояльности
		/// </summary>
		private int programId;

		/// <summary>
		/// Логин
		/// </summary>
		private String login;

		/// <summary>
		/// Пароль
		/// </summary>
		private String password;

		/// <summary>
		/// Protected so that only the serializer and subclasses build empty settings.
		/// </summary>
		protected WeldelixSettings() {
		}

		/// <summary>
		/// javaDevice goes to the device settings base; every other argument is stored here
		/// unchanged.
		/// </summary>
		public WeldelixSettings( String javaDevice, String uri, int merchantId, int locationId, int programId, String login, String password )
			: base( javaDevice ) {
			this.uri = uri;
			this.merchantId = merchantId;
			this.locationId = locationId;
			this.programId = programId;
			this.login = login;
			this.password = password;
		}

		/// <summary>
		/// Адрес процессинга
		/// </summary>
		public String Uri {
			get { return uri; }
			set { uri = value; }
		}

		/// <summary>
		/// ID кассового центра
		/// </summary>
		public int MerchantId {
			get { return merchantId; }
			set { merchantId = value; }
		}

		/// <summary>
		/// ID торговой точки
		/// </summary>
		public int LocationId {
			get { return locationId; }
			set { locationId = value; }
		}

		/// <summary>
		/// ID программы лояльности
		/// </summary>
		public int ProgramId {
			get { return programId; }
			set { programId = value; }
		}

		/// <summary>
		/// Логин
		/// </summary>
		public String Login {
			get { return login; }
			set { login = value; }
		}

		/// <summary>
		/// Пароль
		/// </summary>
		public String Password {
			get { return password; }
			set { password = value; }
		}
	}
}

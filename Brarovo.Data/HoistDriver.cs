namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер acquiring'а карт Hoist
	/// </summary>
	[Brarovo.Framework.Data.DataClass("HoistDriver")]
	public class HoistDriver : CardProcessingDriver
	{
		#region Поля

		/// <summary>
		/// All three settings stay null or zero after the RPC constructor, so a timeout of 0 is
		/// also what an unfilled driver reports.
		/// </summary>
		private string hostAddress;
		private int connectTimeoutInMs;
		private string terminalID;

		#endregion

		#region Конструкторы

		/// <summary>Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах</b></summary>
		[System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public HoistDriver()
		{
		}

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public HoistDriver(
			CardProcessingDevice device,
			string hostAddress,
			int connectTimeoutInMs,
			string terminalID
		)
		:
			base(device)
		{
			this.hostAddress = hostAddress;
			// The timeout is in milliseconds and is not range-checked here, so a negative value
			// passes through unchanged.
			this.connectTimeoutInMs = connectTimeoutInMs;
			this.terminalID = terminalID;
		}

		#endregion

		#region Свойства

		/// <summary>
		/// URL-адрес Hoist сервера
		/// </summary>
		public string HostAddress
		{
			get { return hostAddress; }
			set { hostAddress = value; }
		}

		/// <summary>
		/// Время ожидания выполнения запроса к Hoist серверу, указывается в мили-секундах [0..]
		/// </summary>
		public int ConnectTimeoutInMs
		{
			get { return connectTimeoutInMs; }
			set { connectTimeoutInMs = value; }
		}

		/// <summary>
		/// Идентификатор отделения для Hoist
		/// </summary>
		public string TerminalID
		{
			get { return terminalID; }
			set { terminalID = value; }
		}

		/// <summary>
		/// Название драйвера Hoist
		/// </summary>
		public override string Name
		{
			get { return Brarovo.Data.Properties.Resources.HoistDriverName; }
		}

		/// <summary>
		/// Описание драйвера Hoist
		/// </summary>
		public override string Description
		{
			// Description returns the same resource as Name, so the two always read the same text.
			get { return Brarovo.Data.Properties.Resources.HoistDriverName; }
		}

		/// <summary>
		/// <see cref="Brarovo.Data.AgentDriver.AgentModel"/>
		/// </summary>
		public override string AgentModel
		{
			// This literal identifies the driver model, and renaming the class does not change it.
			get { return "HoistDriver"; }
		}

		/// <summary>
		/// <see cref="Brarovo.Data.AgentDriver.DriverType"/>
		/// </summary>
		public override AgentDriverType DriverType
		{
			// Virtual marks a driver with no physical device attached.
			get { return AgentDriverType.Virtual; }
		}

		#endregion
	}
}

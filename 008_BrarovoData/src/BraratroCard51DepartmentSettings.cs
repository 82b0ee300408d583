namespace Brarovo.Data
{
	/// <summary> Настройки BraratroCard51 для департамента </summary>
	[Brarovo.Framework.Data.DataClass("BraratroCard51DepartmentSettings")]
	public class BraratroCard51DepartmentSettings
	{
		#region Поля

		/// <summary>
		/// The location is the only required field; the address and password that go with it may be
		/// null.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		private BraratroCard51PosServerLocation posServerLocation;
		private string posServerAddress;
		private string password;
		/// <summary>
		/// These values are milliseconds since epoch, and 0 is what a settings object that was
		/// never stamped reports.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue]
		private long whenPasswordGenerated;
		[Brarovo.Framework.Data.HasDefaultValue]
		private bool findFaceEnabled;
		/// <summary>
		/// The token, threshold and folder are nullable and are not checked against
		/// FindFaceEnabled.
		/// </summary>
		private string findFaceAuthorizationToken;
		/// <summary>
		/// The 0 to 100 range given in the property's own comment is not enforced here.
		/// </summary>
		private decimal? findFaceIdentificationThreshold;
		private string findFaceFolder;
		[Brarovo.Framework.Data.HasDefaultValue]
		private bool requireGuestVerification;
		[Brarovo.Framework.Data.HasDefaultValue]
		private bool requireCreateGuestVerification;
		[Brarovo.Framework.Data.HasDefaultValue]
		private bool denyAuthorizationOnVerificationFail;
		/// <summary>
		/// This is also in milliseconds since epoch, like WhenPasswordGenerated.
		/// </summary>
		[Brarovo.Framework.Data.HasDefaultValue]
		private long whenSettingsUpdated;

		#endregion

		#region Конструкторы

		/// <summary>Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах</b></summary>
		[System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public BraratroCard51DepartmentSettings()
		{
		}

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public BraratroCard51DepartmentSettings(
			BraratroCard51PosServerLocation posServerLocation,
			string posServerAddress,
			string password
		)
		{
			this.posServerLocation = posServerLocation;
			this.posServerAddress = posServerAddress;
			this.password = password;
		}

		/// <summary>
		/// Создание неполной копии со всеми обязательными полями. Остальные поля содержат null. В основном используется для замены id в init-копии
		/// </summary>
		public BraratroCard51DepartmentSettings(BraratroCard51PosServerLocation posServerLocation)
		{
			// All other fields keep their defaults: null strings, false flags and 0 timestamps.
			this.posServerLocation = posServerLocation;
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Источник адреса сервера braratroCard
		/// </summary>
		public BraratroCard51PosServerLocation PosServerLocation
		{
			get { return posServerLocation; }
			set
			{
				// The location is reference-compared with null; an enum class has no "none"
				// constant to use in its place.
				if (value == null)
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				posServerLocation = value;
			}
		}

		/// <summary>
		/// Адрес сервера braratroCard (если не локальный)
		/// </summary>
		public string PosServerAddress
		{
			get { return posServerAddress; }
			set { posServerAddress = value; }
		}

		/// <summary>
		/// Пароль для работы с braratroCard API
		/// </summary>
		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		/// <summary>
		/// Метка времени, когда был создан текущий пароль. Обновляется при сохранении нового пароля. (ms since epoch).
		/// </summary>
		public long WhenPasswordGenerated
		{
			// Nothing here refreshes the stamp; whoever saves a new password has to set it.
			get { return whenPasswordGenerated; }
			set { whenPasswordGenerated = value; }
		}

		/// <summary>
		/// Включать ли проверку по FindFace
		/// </summary>
		public bool FindFaceEnabled
		{
			get { return findFaceEnabled; }
			set { findFaceEnabled = value; }
		}

		/// <summary>
		/// Токен авторизации FindFace
		/// </summary>
		public string FindFaceAuthorizationToken
		{
			get { return findFaceAuthorizationToken; }
			set { findFaceAuthorizationToken = value; }
		}

		/// <summary>
		/// Пороговый уровень идентификации (от 0 до 100)
		/// </summary>
		public decimal? FindFaceIdentificationThreshold
		{
			get { return findFaceIdentificationThreshold; }
			set { findFaceIdentificationThreshold = value; }
		}

		/// <summary>
		/// База, в которую нужно добавлять нового гостя
		/// </summary>
		public string FindFaceFolder
		{
			get { return findFaceFolder; }
			set { findFaceFolder = value; }
		}

		/// <summary>
		/// Проверять ли гостя при привязке карты к гостю
		/// </summary>
		public bool RequireGuestVerification
		{
			get { return requireGuestVerification; }
			set { requireGuestVerification = value; }
		}

		/// <summary>
		/// Проверять ли гостя при привязке карты к гостю
		/// </summary>
		public bool RequireCreateGuestVerification
		{
			get { return requireCreateGuestVerification; }
			set { requireCreateGuestVerification = value; }
		}

		/// <summary>
		/// Запрещать ли авторизовываться если не пройдена верификация лица
		/// </summary>
		public bool DenyAuthorizationOnVerificationFail
		{
			get { return denyAuthorizationOnVerificationFail; }
			set { denyAuthorizationOnVerificationFail = value; }
		}

		/// <summary>
		/// Метка времени, когда в этот объект <see cref="Brarovo.Data.BraratroCard51DepartmentSettings"/> последний раз вносились какие-либо изменения.
		/// Обновляется при сохранении любых настроек конфигурации: логин/пароль для работы с braratroCard API, настройки проверки лица с помощью платформы FindFace.
		/// (ms since epoch).
		/// </summary>
		public long WhenSettingsUpdated
		{
			// This is not updated automatically when other properties change; callers must set it.
			get { return whenSettingsUpdated; }
			set { whenSettingsUpdated = value; }
		}

		#endregion
	}
}

namespace Brarovo.Data
{
	/// <summary> Настройки braratroCard5 для отдельного департамента </summary>
	[Brarovo.Framework.Data.DataClass("BraratroCard5DepartmentSettings")]
	public class BraratroCard5DepartmentSettings
	{
		#region Поля

		/// <summary>
		/// This address has no non-null guard, unlike the login and password below.
		/// </summary>
		private string posServerAddress;
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string login = "";
		/// <summary>
		/// The empty-string default keeps the field non-null when the RPC constructor is used.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string password = "";
		/// <summary>
		/// The collection is created once with the object and is read-only, so campaigns are edited
		/// in place.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private readonly System.Collections.Generic.ICollection<BraratroCard5MarketingCampaign> marketingCampaigns = new System.Collections.Generic.List<BraratroCard5MarketingCampaign>();

		#endregion

		#region Конструкторы

		/// <summary>Внутреннего пользования только. <b>Не используйте ни при каких обстоятельствах</b></summary>
		[System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public BraratroCard5DepartmentSettings()
		{
		}

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public BraratroCard5DepartmentSettings(
			string login,
			string password
		)
		{
			// The constructor does no null check, so a null passed here gets past the setter's
			// guard.
			this.login = login;
			this.password = password;
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Адрес сервера braratroCard (если не локальный)
		/// </summary>
		public string PosServerAddress
		{
			get { return posServerAddress; }
			set { posServerAddress = value; }
		}

		/// <summary>
		/// Логин для работы с braratroCard API
		/// </summary>
		public string Login
		{
			get { return login; }
			set
			{
				// Null is rejected so the value matches the NotNullField mark; an empty string is
				// still allowed.
				if (value == null)
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				login = value;
			}
		}

		/// <summary>
		/// Пароль для работы с braratroCard API
		/// </summary>
		public string Password
		{
			get { return password; }
			set
			{
				// The same rule as Login: null throws, and an empty string is kept.
				if (value == null)
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				password = value;
			}
		}

		/// <summary>
		/// Активные маркетинговые кампании
		/// </summary>
		public System.Collections.Generic.ICollection<BraratroCard5MarketingCampaign> MarketingCampaigns
		{
			get { return marketingCampaigns; }
		}

		#endregion
	}
}

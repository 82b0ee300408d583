using System;
using System.Collections.Generic;
using System.Linq;
using LinqToDB;
using LinqToDB.Reflection;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Учетная запись пользователя.
	/// </summary>
	[ServerRootEntity]
	[global::LinqToDB.Mapping.Table("Users")]
	[GenerateAdoNetHelpers]
	[ObjectFactory(typeof(ServerEntityObjectFactory<User>))]
	public sealed partial class User : SimplePermissionOwner, IRmsAssignable<Brarovo.Data.User>, IRmsCompatible<Brarovo.Data.User>, IUser
	{
		/// <summary>
		/// Отображаемое имя.
		/// </summary>
		private LocalizableString name;

		/// <summary>
		/// Идентификатор.
		/// </summary>
		[global::LinqToDB.Mapping.Column(IsPrimaryKey = true)]
		[global::LinqToDB.Mapping.Column(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		public new Guid Id
		{
			// The base class keeps the value; this override exists only to attach the primary key
			// mapping, with NOCASE collation on SQLite so GUID text compares without regard to
			// letter case.
			get { return base.Id; }
			set { base.Id = value; }
		}

		/// <summary>
		/// Ревизия.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = false)]
		public new int Revision
		{
			// Redeclared only to map the inherited revision as a non-null column.
			get { return base.Revision; }
			set { base.Revision = value; }
		}

		/// <summary>
		/// Признак удаления.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = false)]
		public new bool Deleted
		{
			// Redeclared only to map the inherited deletion flag as a non-null column.
			get { return base.Deleted; }
			set { base.Deleted = value; }
		}

		/// <summary>
		/// Признак администратора.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = false)]
		public new bool IsAdmin
		{
			// Redeclared only to map the inherited admin flag; Allowed lets an admin through
			// unless the permission is explicitly denied.
			get { return base.IsAdmin; }
			set { base.IsAdmin = value; }
		}

		/// <summary>
		/// Отображаемое имя в виде значения (если имя не задано идентификатором ресурса).
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string NameValue
		{
			// The name is split over two columns, and at most one of them is non-null on read,
			// depending on whether the name is a resource id.
			get { return name.IsResourceId ? null : name.ValueOrResourceId; }
			set
			{
				// A null from the database is ignored so that loading the other name column does
				// not overwrite a name already set; whichever column is non-null decides the name.
				if (value != null)
					name = LocalizableString.FromValue(value);
			}
		}

		/// <summary>
		/// Отображаемое имя в виде идентификатора ресурса.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string NameResourceId
		{
			get { return name.IsResourceId ? name.ValueOrResourceId : null; }
			set
			{
				// Same rule as NameValue: null is skipped, so the non-null column wins regardless
				// of load order.
				if (value != null)
					name = LocalizableString.FromResourceId(value);
			}
		}

		/// <summary>
		/// Имя.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string FirstName { get; set; }

		/// <summary>
		/// Отчество.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string MiddleName { get; set; }

		/// <summary>
		/// Фамилия.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string LastName { get; set; }

		/// <summary>
		/// Пин-код.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string Pin { get; set; }

		/// <summary>
		/// Код.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string Code { get; set; }

		/// <summary>
		/// Мобильный телефон.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string CellPhone { get; set; }

		/// <summary>
		/// Электронная почта.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string Email { get; set; }

		/// <summary>
		/// Дата деактивации.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true)]
		public DateTime? DeactivationDate { get; set; }

		/// <summary>
		/// Дата активации.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true)]
		public DateTime? ActivationDate { get; set; }

		/// <summary>
		/// Тип пользователя (сотрудник, клиент, поставщик).
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = false)]
		public UserType Type { get; set; }

		/// <summary>
		/// Не является реально заслубленным кассиром (является внутренней учетной записью).
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = false)]
		public bool IsSystem { get; set; }

		/// <summary>
		/// Это учетная запись техподдержки.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = false)]
		public bool SupportUser { get; set; }

		/// <summary>
		/// Карта пользователя без учета подменной карты.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = false, DbType = "nvarchar(4000)", Name = "CardSlip")]
		public string NonSubstitutedCard { get; set; } = string.Empty;

		/// <summary>
		/// Карта пользователя с учетом подменной карты.
		/// </summary>
		public string Card
		{
			get
			{
				// Computed on every read and not mapped; a non-empty substitution card takes
				// precedence over the stored card, so an empty substitution falls back to
				// NonSubstitutedCard.
				var cardInfo = ServerEntity.Services.SubstitutionCards.GetUserSubstitutionCard(this);
				return cardInfo != null && !string.IsNullOrEmpty(cardInfo.SubstitutionCard)
					? cardInfo.SubstitutionCard
					: NonSubstitutedCard;
			}
		}

		/// <summary>
		/// Дата истечения пароля.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true)]
		public DateTime? PasswordExpirationDate { get; set; }

		/// <summary>
		/// Backing field for MainRole, which is mapped to the MainRoleId column through the member
		/// mapper.
		/// </summary>
		IRole myRole;
		/// <summary>
		/// Роль, выбранная для кассовой смены.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, Name = "MainRoleId", DbType = "uniqueidentifier")]
		[global::LinqToDB.Mapping.Column(CanBeNull = true, Name = "MainRoleId", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		[MemberMapper(typeof(IRole))]
		public IRole MainRole
		{
			get { return myRole; }
			set { myRole = value; }
		}

		/// <summary>
		/// Не пускать пользователя в кассу без карты
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = false)]
		public bool DontAllowOperationsWithoutCard { get; set; }

		/// <summary>
		/// Категория для клиента (будет применяться по-умолчанию к клиентам - юр.лицам)
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, Name = "PriceCategoryId", DbType = "uniqueidentifier")]
		[global::LinqToDB.Mapping.Column(CanBeNull = true, Name = "PriceCategoryId", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		[MemberMapper(typeof(IClientPriceCategory))]
		public IClientPriceCategory PriceCategory { get; set; }

		/// <summary>
		/// Только для плагинов. Для пользователей, отмеченных этим признаком, доступны только плагиновые роли
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = false)]
		public bool OnlyForPlugins { get; set; }

		/// <summary>
		/// Признак привязки к текущему подразделению
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = false)]
		public bool AssignedToCurrentDepartment { get; set; }

		#region Contact Data

		/// <summary>
		/// Юридический адрес
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string LegalAddress { get; set; }

		/// <summary>
		/// ИНН
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string TaxpayerIdNumber { get; set; }

		/// <summary>
		/// КПП
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string AccountingReasonCode { get; set; }

		/// <summary>
		/// Компания
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string Company { get; set; }

		/// <summary>
		/// Код по классификатору
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string BusinessClassificationCode { get; set; }

		/// <summary>
		/// Банк
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string Bank { get; set; }

		/// <summary>
		/// Расчетный счет
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string SettlementAccount { get; set; }

		/// <summary>
		/// БИК
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string Bik { get; set; }

		/// <summary>
		/// Корреспондентский счет
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string CorrespondentAccount { get; set; }

		#endregion

		#region Cooking Place

		/// <summary>
		/// Рабочее место повара.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, Name = "CookWorkPlaceId", DbType = "uniqueidentifier")]
		[global::LinqToDB.Mapping.Column(CanBeNull = true, Name = "CookWorkPlaceId", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = ProviderName.SQLite)]
		[MemberMapper(typeof(ICookingPlaceType))]
		public ICookingPlaceType CookWorkPlace { get; set; }

		#endregion

		#region External Data

		/// <summary>
		/// Внешняя информация из front-server: запись виде строки.
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "ntext"), global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "ntext", DataType = DataType.NText, Configuration = ProviderName.SqlCe)]
		public string PublicExternalDataString
		{
			// An empty dictionary is written as null, so "no external data" is stored as a null
			// column rather than an empty serialized object.
			get
			{
				return PublicExternalData.Any() ?
					SimpleCacheItem.Serialize(PublicExternalData) :
					null;
			}
			set
			{
				// A value that deserializes to null gives an empty dictionary, which keeps
				// PublicExternalData non-null for Any() in the getter.
				PublicExternalData = SimpleCacheItem.Deserialize<Dictionary<string, string>>(value) ?? new Dictionary<string, string>();
			}
		}

		/// <summary>
		/// Внешняя информация из front-server: запись в словарь;
		/// </summary>
		public Dictionary<string, string> PublicExternalData { get; private set; } = new Dictionary<string, string>();
		#endregion

		/// <summary>
		/// Тип агента ФФД
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(50)")]
		[MemberMapper(typeof(FfdAgentType))]
		public FfdAgentType FfdAgentType { get; set; }

		/// <summary>
		/// Роли.
		/// </summary>
		public IEnumerable<IRole> Roles => roles;
		/// <summary>
		/// Starts empty and not null, so Allowed can iterate without a null check before SetRoles
		/// is called.
		/// </summary>
		IReadOnlyCollection<IRole> roles = Array.Empty<IRole>();

		/// <summary>
		/// Имя.
		/// </summary>
		public string Name => name.Value;

		/// <summary>
		/// Type is a flag set, so one user can be an employee, client and supplier at the same
		/// time.
		/// </summary>
		bool IsEmployeeValue => (Type & UserType.EMPLOYEE) != 0;
		bool IsClientValue => (Type & UserType.CLIENT) != 0;
		bool IsSupplierValue => (Type & UserType.SUPPLIER) != 0;

		/// <summary>
		/// Проверка доступов.
		/// </summary>
		public bool Allowed(Permission permission, IRole currentRole)
		{
			// если запрещено, то не пускаем точно
			var denied = Denied(permission);
			// An explicit denial on the user wins over everything, including IsAdmin.
			if (denied)
				return false;

			// если пользователь администратор или доступ с состоянием "не определено", то пускаем сразу
			// иниаче - проверка доступов по ролям
			var answer = IsAdmin || CheckState(permission, PermissionState.Undefined);
			// The Undefined state on the user lets the permission through before any role is
			// consulted.
			if (answer)
				return true;

			// если есть выбранная роль (закрытие, вход в кассу, ...)
			// проверяем ее, и если нет прав на операцию
			if (currentRole != null)
			{
				// When a current role is given, only that role decides; MainRole and the assigned
				// roles are not consulted, and denial is checked before grant.
				if (currentRole.Denied(permission))
					return false;
				return currentRole.Allowed(permission);
			}

			//сначала все Denied, затем все Allowed
			//чтобы учесть случай как выборной так и обычной роли, нужно проверять
			//сначала обе Denied, затем обе Allowed
			if (MainRole != null && MainRole.Denied(permission))
				return false;
			// Every denial, from MainRole or any assigned role, is checked before any grant, so
			// one denying role blocks access even if another role allows it.
			foreach (var role in roles)
				if (role.Denied(permission))
					return false;

			// Grants are reached only after no role has denied the permission.
			if (MainRole != null && MainRole.Allowed(permission))
				return true;
			foreach (var role in roles)
				if (role.Allowed(permission))
					return true;

			// нет прав
			return false;
		}

		/// <summary>
		/// Устанавливает роли пользователя.
		/// </summary>
		public void SetRoles(IRole[] userRoles)
		{
			// An empty array is replaced by the shared empty instance; a non-empty array is kept
			// as given, not copied, so later changes to it are visible here.
			roles = userRoles.Length == 0 ? Array.Empty<IRole>() : userRoles;
		}

		/// <summary>
		/// Признак того, что пользователь является сотрудником.
		/// </summary>
		public bool IsEmployee => IsEmployeeValue;

		/// <summary>
		/// Признак того, что пользователь является клиентом.
		/// </summary>
		public bool IsClient => IsClientValue;

		/// <summary>
		/// Признак того, что пользователь является поставщиком.
		/// </summary>
		public bool IsSupplier => IsSupplierValue;

		/// <summary>
		/// Срок действия пароля истек, и его нужно поменять.
		/// </summary>
		public bool IsPasswordExpired
		{
			get
			{
				// Only support accounts ever expire; for them a missing expiration date counts as
				// already expired. The comparison uses local time.
				return SupportUser && (!PasswordExpirationDate.HasValue || PasswordExpirationDate < DateTime.Now);
			}
		}

		/// <summary>
		/// Внешний пин-код
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string ExternalPin { get; set; }

		/// <summary>
		/// СНИЛС
		/// </summary>
		[global::LinqToDB.Mapping.Column(CanBeNull = true, DbType = "nvarchar(4000)")]
		public string Snils { get; set; }

		/// <summary>
		/// Преобразование учетной записи пользователя в программное представление учетной записи пользователя из библиотеки Brarovo.Data. Этот метод
		/// используется в интеграции c RMS.
		/// </summary>
		/// <returns>Программное представление учетной записи пользователя из библиотеки Brarovo.Data.</returns>
		public Brarovo.Data.User ConvertTo()
		{
			// Builds the RMS representation from the fields that the entities share.
			return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.User>();
		}

		public override string ToString()
		{
			// Used in logs and diagnostics, for example "Cashier (Id = 3f2a...)".
			return $"{this.Name} (Id = {this.Id})";
		}
	}
}

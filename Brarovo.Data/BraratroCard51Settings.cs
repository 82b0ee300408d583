using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
	/// <summary> Настройки работы с платформой BraratroCard 5.1 (лояльность). </summary>
	[Brarovo.Framework.Data.RootEntity]
	[Brarovo.Framework.Data.DataClass("BraratroCard51Settings")]
	public class BraratroCard51Settings : Brarovo.Framework.Data.PersistedEntity
	{
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private string mainServerAddress = "";
		[Brarovo.Framework.Data.HasDefaultValue]
		private bool enabled;
		/// <summary>
		/// The MQ host, port, protocol, login and password below take effect only when this flag is
		/// false, as the property comments state.
		/// </summary>
		private bool useDefaultMqCredentials;
		[System.Obsolete("Deprecated in Java code")]
		private Guid? relatedType;
		private string mqHost;
		private int? mqPort;
		private string mqProtocol;
		private string mqLogin;
		private string mqPassword;
		/// <summary>
		/// This has no default, so it is null after the protected constructor until it is set.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		private BraratroCard51PosServerLocation posServerLocationCallCenter;
		private string posServerAddressCallCenter;
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private readonly Dictionary<DepartmentEntity, BraratroCard51DepartmentSettings> departmentSpecific = new Dictionary<DepartmentEntity, BraratroCard51DepartmentSettings>();
		/// <summary>
		/// The campaign lists are keyed by a Guid; the key's meaning is not defined in this class.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private readonly Dictionary<Guid, ICollection<BraratroCard51MarketingCampaign>> marketingCampaigns = new Dictionary<Guid, ICollection<BraratroCard51MarketingCampaign>>();
		/// <summary>
		/// Campaign objects are used as keys, and this class uses the default reference equality
		/// for them.
		/// </summary>
		[Brarovo.Framework.Data.NotNullField]
		[Brarovo.Framework.Data.HasDefaultValue]
		private readonly Dictionary<BraratroCard51MarketingCampaign, DiscountCardType> discountsMapping = new Dictionary<BraratroCard51MarketingCampaign, DiscountCardType>();

		/// <summary>Internal use only. <b>Don't use it at any circumstances</b></summary>
		protected BraratroCard51Settings()
		{
		}

		/// <summary>
		/// Создание полноценного объекта-копии
		/// </summary>
		public BraratroCard51Settings(
			Guid id,
			string mainServerAddress,
			bool useDefaultMqCredentials,
			Guid? relatedType,
			string mqHost,
			int? mqPort,
			string mqProtocol,
			string mqLogin,
			string mqPassword,
			BraratroCard51PosServerLocation posServerLocationCallCenter,
			string posServerAddressCallCenter
		)
		:
			base(id)
		{
			// No null check is made here, although the setters for the address and call-center
			// location reject null.
			this.mainServerAddress = mainServerAddress;
			this.useDefaultMqCredentials = useDefaultMqCredentials;
			this.relatedType = relatedType;
			this.mqHost = mqHost;
			this.mqPort = mqPort;
			this.mqProtocol = mqProtocol;
			this.mqLogin = mqLogin;
			this.mqPassword = mqPassword;
			this.posServerLocationCallCenter = posServerLocationCallCenter;
			this.posServerAddressCallCenter = posServerAddressCallCenter;
		}

		/// <summary>
		/// Создание неполной копии со всеми обязательными полями. Остальные поля содержат null. В основном используется для замены id в init-копии
		/// </summary>
		public BraratroCard51Settings(
			Guid id,
			string mainServerAddress,
			bool useDefaultMqCredentials,
			BraratroCard51PosServerLocation posServerLocationCallCenter
		)
		:
			base(id)
		{
			// All MQ override fields stay null in this short constructor.
			this.mainServerAddress = mainServerAddress;
			this.useDefaultMqCredentials = useDefaultMqCredentials;
			this.posServerLocationCallCenter = posServerLocationCallCenter;
		}

		/// <summary>
		/// Вкл/выкл braratroCard51.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		/// <summary>
		/// Адрес "общего" сервера из сети (локальной).
		/// </summary>
		public string MainServerAddress
		{
			get { return mainServerAddress; }
			set
			{
				if (value == null)
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				mainServerAddress = value;
			}
		}

		/// <summary>
		/// Используются ли системные креды для доступа к MessageQueue
		/// </summary>
		public bool UseDefaultMqCredentials
		{
			get { return useDefaultMqCredentials; }
			set { useDefaultMqCredentials = value; }
		}

		/// <summary>
		/// УСТАРЕЛО. Тип платежа. Оставлено для совместимости. Должно устанавливаться в <c>null</c>.
		/// </summary>
		[System.Obsolete("Deprecated in Java code")]
		public Guid? RelatedType
		{
			get { return relatedType; }
			set { relatedType = value; }
		}

		/// <summary>
		/// Переопределение адреса MQ-брокера (хост). Работает, если <see cref="Brarovo.Data.BraratroCard51Settings.UseDefaultMqCredentials"/> = <c>false</c>.
		/// </summary>
		public string MqHost
		{
			get { return mqHost; }
			set { mqHost = value; }
		}

		/// <summary>
		/// Переопределение адреса MQ-брокера (порт). Работает, если <see cref="Brarovo.Data.BraratroCard51Settings.UseDefaultMqCredentials"/> = <c>false</c>.
		/// </summary>
		public int? MqPort
		{
			get { return mqPort; }
			set { mqPort = value; }
		}

		/// <summary>
		/// Переопределение адреса MQ-брокера (протокол <tt>tcp://</tt> или <tt>http://</tt> или <tt>https://</tt>). Работает, если <see cref="Brarovo.Data.BraratroCard51Settings.UseDefaultMqCredentials"/> = <c>false</c>.
		/// <para>ВНИМАНИЕ: Если протокол http(s), то этот запрос возвращает протокол+хост+порт.</para>
		/// </summary>
		public string MqProtocol
		{
			get { return mqProtocol; }
			set { mqProtocol = value; }
		}

		/// <summary>
		/// Переопределение Username для MQ-брокера. Работает, если <see cref="Brarovo.Data.BraratroCard51Settings.UseDefaultMqCredentials"/> = <c>false</c>.
		/// </summary>
		public string MqLogin
		{
			get { return mqLogin; }
			set { mqLogin = value; }
		}
		/// <summary>
		/// Переопределение Password для MQ-брокера. Работает, если <see cref="Brarovo.Data.BraratroCard51Settings.UseDefaultMqCredentials"/> = <c>false</c>.
		/// </summary>
		public string MqPassword
		{
			get { return mqPassword; }
			set { mqPassword = value; }
		}

		/// <summary>
		/// Источник адреса сервера braratroCard для Кол-Центра
		/// </summary>
		public BraratroCard51PosServerLocation PosServerLocationCallCenter
		{
			get { return posServerLocationCallCenter; }
			set
			{
				if (value == null)
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				posServerLocationCallCenter = value;
			}
		}

		/// <summary>
		/// Адрес сервера braratroCard для Кол-Центра (если не локальный)
		/// </summary>
		public string PosServerAddressCallCenter
		{
			get { return posServerAddressCallCenter; }
			set { posServerAddressCallCenter = value; }
		}

		/// <summary>
		/// Индивидуальные настройки департаментов
		/// </summary>
		public Dictionary<DepartmentEntity, BraratroCard51DepartmentSettings> DepartmentSpecific
		{
			get { return departmentSpecific; }
		}

		/// <summary>
		/// Настройки маркетинговых акций
		/// </summary>
		public Dictionary<Guid, ICollection<BraratroCard51MarketingCampaign>> MarketingCampaigns
		{
			get { return marketingCampaigns; }
		}

		/// <summary>
		/// Соотвествия маркетинговых акции и типов скидочных карт
		/// </summary>
		public Dictionary<BraratroCard51MarketingCampaign, DiscountCardType> DiscountsMapping
		{
			get { return discountsMapping; }
		}
	}
}

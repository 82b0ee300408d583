using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Терминал
    /// </summary>
    [RootEntity]
    [DataClass("Terminal")]
    public class Terminal : AgentDevice
    {
        /// <summary>
        /// launcherId starts null. Under the rule stated on LauncherId, a connection is refused
        /// while either side's code is empty.
        /// </summary>
        private string launcherId = null;
        private bool allowAccess;
        /// <summary>
        /// anonymous and allowAccess are stored independently. As noted on Anonymous,
        /// auto-connection applies only together with allowAccess, and that is not cross-checked
        /// here.
        /// </summary>
        private bool anonymous;
        private string computerName;

        [HasDefaultValue]
        private bool mobile = false;

        /// <summary>
        /// Restaurant sections, cash register, bill printer, PBX settings and KDS user are null
        /// unless supplied. The id-and-name constructor leaves all of them unset.
        /// </summary>
        private RestaurantSectionSet restaurantSections;

        private CashRegister cashRegister;

        private PrinterDevice billPrinter;

        /// <summary>
        /// pbxEnabled and isKdsTerminal default to false, so telephony and kitchen mode are off for
        /// a new terminal.
        /// </summary>
        [HasDefaultValue]
        private bool pbxEnabled = false;
        private PbxAuthorizationSettings pbxAuthorizationSettings;
        /// <summary>
        /// All telephone lines are held in one string, which is null by default. Its consumers must
        /// split and interpret it.
        /// </summary>
        private string tapiLines = null;
        [HasDefaultValue]
        private bool isKdsTerminal = false;
        /// <summary>
        /// kdsUser is independent of isKdsTerminal. Nothing here requires a user when the flag is
        /// set, and nothing clears the user when the flag is turned off.
        /// </summary>
        private User kdsUser = null;

        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public Terminal() {}

        /// <summary>
        /// Создает экземпляр терминала
        /// </summary>
        /// <param name="id">Id терминала</param>
        /// <param name="computerName">Имя компьютера</param>
        public Terminal(Guid id, LocalizableValue name, Guid? agentId, AgentDriver driver,
            string launcherId, bool allowAccess,
            bool anonymous, string computerName, RestaurantSectionSet restaurantSections,
            CashRegister cashRegister, PrinterDevice billPrinter)
            : base(id, name, agentId, driver)
        {
            // The full constructor does not touch the mobile, PBX or KDS fields, so they keep
            // their defaults until assigned.
            this.launcherId = launcherId;
            this.allowAccess = allowAccess;
            this.anonymous = anonymous;
            this.computerName = computerName;
            this.restaurantSections = restaurantSections;
            this.cashRegister = cashRegister;
            this.billPrinter = billPrinter;
        }

        /// <summary>
        /// Создает экземпляр терминала
        /// </summary>
        /// <param name="id">Id терминала</param>
        public Terminal(Guid id, LocalizableValue name)
            : base(id, name)
        {
        }

        /// <summary>
        /// Уникальный код для пары лаунчер - клиент. Если хотя бы у одного из них код пуст - подключение запрещено!
        /// </summary>
        public string LauncherId
        {
            get { return launcherId; }
            set { launcherId = value; }
        }

        /// <summary>
        /// Можно ли подключаться к этому терминалу
        /// </summary>
        public bool AllowAccess
        {
            get { return allowAccess; }
            set { allowAccess = value; }
        }

        /// <summary>
        /// Анонимное подключение:
        /// -Клиент, пришедший с компьютера, на котором запущен анонимный сервис, будет автоматически подключаться к этому терминалу.
        /// -Если параметр allowAccess имеет значение true
        /// </summary>
        public bool Anonymous
        {
            get
            {
                return anonymous;
            }
            set
            {
                anonymous = value;
            }
        }
        /// <summary>
        /// Имя терминала (В большинстве случаев совпадает с именем компьютера)
        /// </summary>
        public string ComputerName
        {
            get { return computerName; }
            set { computerName = value; }
        }
        /// <summary>
        /// Является ли терминал мобильным
        /// </summary>
        public bool Mobile
        {
            get { return mobile; }
            set { mobile = value; }
        }
        /// <summary>
        /// Набор ресторанных секций для Терминала
        /// </summary>
        public RestaurantSectionSet RestaurantSections
        {
            get { return restaurantSections; }
            set { restaurantSections = value; }
        }

        /// <summary>
        /// Касса.
        /// </summary>
        public CashRegister CashRegister
        {
            get { return cashRegister; }
            set { cashRegister = value; }
        }

        /// <summary>
        /// Принтер пречеков.
        /// </summary>
        public PrinterDevice BillPrinter
        {
            get { return billPrinter; }
            set { billPrinter = value; }
        }

        /// <summary>
        /// Разрешен ли обзвон по телефону на этом терминале.
        /// </summary>
        public bool PbxEnabled
        {
            get { return pbxEnabled; }
            set { pbxEnabled = value; }
        }

        /// <summary>
        /// Настройки авторизации АТС на терминале.
        /// </summary>
        public PbxAuthorizationSettings PbxAuthorizationSettings
        {
            get { return pbxAuthorizationSettings; }
            set { pbxAuthorizationSettings = value; }
        }

        /// <summary>
        /// Строка c телефонными линиями, настроенными на данном терминале
        /// </summary>
        public string TapiLines
        {
            get { return tapiLines; }
            set { tapiLines = value; }
        }

        /// <summary>
        /// Признак KDS-терминала
        /// </summary>
        public bool IsKdsTerminal
        {
            get { return isKdsTerminal; }
            set { isKdsTerminal = value; }
        }

        /// <summary>
        /// Пользователь, с правами которого будет работать кухня
        /// </summary>
        public User KdsUser
        {
            get { return kdsUser; }
            set { kdsUser = value; }
        }
    }
}

using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using System.Diagnostics;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
    /// <summary>
    /// Агент
    /// </summary>
    [RootEntity]
    [DataClass("Agent")]
    public class Agent : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// The list is readonly and created once, so Addresses is never null. It may mix host names
        /// and IP addresses, and duplicates are not prevented.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly ICollection<string> addresses = new List<string>();

        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        protected Agent()
        {
        }

        /// <summary>
        /// Создает экземпляр Агента.
        /// </summary>
        /// <param name="id">Id Агента</param>
        /// <param name="name">Локализуемое имя Агента</param>
        public Agent(Guid id, LocalizableValue name)
            : base(id, name)
        {
        }

        /// <summary>
        /// Сетевые адреса, хосты или IP-адреса
        /// </summary>
        public ICollection<string> Addresses
        {
            get { return addresses; }
        }
    }

    /// <summary>
    /// Информация об устройстве
    /// </summary>
    [DataClass("AgentDeviceInfo")]
    public class AgentDeviceInfo
    {
        /// <summary>
        /// A null id denotes the adapter rather than a device, so a list of device infos can
        /// contain an entry without a device id.
        /// </summary>
        private Guid? id;
        private string model;
        private string status;
        private string state;
        /// <summary>
        /// The numeric code is kept alongside the state text. Both are passed in separately and are
        /// never checked against each other.
        /// </summary>
        private int stateCode;
        private DeviceSettings settings;

        /// <summary>
        /// Служебный конструктор. Не используйте.
        /// </summary>
        public AgentDeviceInfo()
        {
        }

        /// <summary>
        /// Создает экземпляр
        /// </summary>
        /// <param name="id">Id устройства (null для адаптера)</param>
        /// <param name="model">Модель устройства</param>
        /// <param name="status">Статус</param>
        /// <param name="state">Состояние</param>
        /// <param name="stateCode">Код состояния</param>
        /// <param name="settings">Пользовательские настройки драйвера</param>
        public AgentDeviceInfo(Guid? id, string model, string status, string state, int stateCode, DeviceSettings settings)
        {
            this.id = id;
            this.model = model;
            this.status = status;
            this.state = state;
            this.stateCode = stateCode;
            this.settings = settings;
        }

        /// <summary>
        /// Id устройства (null для адаптера)
        /// </summary>
        public Guid? Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Модель устройства
        /// </summary>
        public string Model
        {
            get { return model; }
            set { model = value; }
        }

        /// <summary>
        /// Статус
        /// </summary>
        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Состояние
        /// </summary>
        public string State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// Код состояния
        /// </summary>
        public int StateCode
        {
            get { return stateCode; }
            set { stateCode = value; }
        }

        /// <summary>
        /// Пользовательские настройки драйвера
        /// </summary>
        public DeviceSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }
    }

    /// <summary>
    /// Результат Агента с идентификатором устройства
    /// </summary>
    [DataClass("AgentDeviceMessage")]
    public class AgentDeviceMessage : AgentPostResult
    {
        /// <summary>
        /// Null after the protected constructor; set only through the public constructor or the
        /// setter.
        /// </summary>
        private Guid? deviceId;

        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        protected AgentDeviceMessage()
        {
        }

        /// <summary>
        /// Создает экземпляр ответа Агента
        /// </summary>
        /// <param name="agentId">Id Агента</param>
        /// <param name="localTime">Локальное время Агента</param>
        /// <param name="name">Имя Агент</param>
        /// <param name="taskId">Id задания</param>
        /// <param name="success">Флаг успешного выполнения</param>
        /// <param name="message">Сообщение</param>
        /// <param name="deviceId">Id устройства</param>
        public AgentDeviceMessage(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, Guid? deviceId)
            : base(agentId, localTime, name, taskId, success, message)
        {
            this.deviceId = deviceId;
        }

        /// <summary>
        /// Id устройства
        /// </summary>
        public Guid? DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        /// <summary>
        /// Прототип интерфейса visitor'а для Агента
        /// </summary>
        /// <param name="visitor">visitor</param>
        /// <returns>Ответ сервера</returns>
        public override ServerResponse Process(AgentRequestVisitor visitor)
        {
            // Overload resolution uses the static type of this, so the visitor's
            // AgentDeviceMessage overload is chosen. Each subclass must override Process to reach
            // its own overload.
            return visitor.Visit(this);
        }
    }

    /// <summary>
    /// Информация об ошибке, в результате которой задание не может быть выполнено устройством Агента
    /// </summary>
    [DataClass("AgentErrorDeviceResult")]
    public class AgentErrorDeviceResult : AgentErrorResult
    {
        /// <summary>
        /// This class does not override Process, so it goes to the visitor's AgentErrorResult
        /// overload. The device id is reachable there only by checking the runtime type.
        /// </summary>
        private Guid? deviceId;

        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public AgentErrorDeviceResult() {}

        /// <summary>
        /// Arguments are forwarded in the base order, with deviceId appended last.
        /// </summary>
        public AgentErrorDeviceResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, long hrCode, int nCode, string details, Guid? deviceId)
            : base(agentId, localTime, name, taskId, success, message, hrCode, nCode, details)
        {
            this.deviceId = deviceId;
        }

        /// <summary>
        /// Id устройства
        /// </summary>
        public Guid? DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }
    }

    /// <summary>
    /// Информация об ошибке драйвера, в результате которой задание не может быть выполнено
    /// </summary>
    [DataClass("AgentErrorResult")]
    public class AgentErrorResult : AgentPostResult
    {
        /// <summary>
        /// Per its doc, HrCode has meaning only when the error comes from a COM component.
        /// Otherwise it keeps whatever the sender passed, which is 0 after the parameterless
        /// constructor.
        /// </summary>
        private long hrCode;
        private int nCode;
        private string details;

        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public AgentErrorResult() {}

        public AgentErrorResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, long hrCode, int nCode, string details)
            : base(agentId, localTime, name, taskId, success, message)
        {
            this.hrCode = hrCode;
            this.nCode = nCode;
            this.details = details;
        }

        /// <summary>
        /// Значение HRESULT, если ошибка - в компоненте COM
        /// </summary>
        public long HrCode
        {
            get { return hrCode; }
            set { hrCode = value; }
        }

        /// <summary>
        /// Код ошибки драйвера
        /// </summary>
        public int NCode
        {
            get { return nCode; }
            set { nCode = value; }
        }

        /// <summary>
        /// Подробности об ошибке (другое сообщение об ошибке), необходимые для идентификации и решения проблемы
        /// </summary>
        public string Details
        {
            get { return details; }
            set { details = value; }
        }


        #region static
        /// <summary>
        /// Создает экземпляр ответа Агента
        /// </summary>
        /// <param name="message">Сообщение</param>
        public static AgentErrorResult Create(string message)
        {
            // Only Message is set. hrCode and nCode stay 0 and details stays null, and base fields
            // keep what the parameterless constructor leaves.
            var errorInformation = new AgentErrorResult { Message = message };
            return errorInformation;
        }
        #endregion

        /// <summary>
        /// Прототип интерфейса visitor'а для Агента
        /// </summary>
        /// <param name="visitor">visitor</param>
        /// <returns>Ответ сервера</returns>
        public override ServerResponse Process(AgentRequestVisitor visitor)
        {
            // Handles AgentErrorResult and any derived type that does not override Process, such
            // as AgentErrorDeviceResult.
            return visitor.Visit(this);
        }
    }

    /// <summary>
    /// Запрос Сервера к Агенту
    /// </summary>
    [DataClass("AgentGetTask")]
    public class AgentGetTask : AgentRequest
    {
        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public AgentGetTask() { }

        /// <summary>
        /// Создает экземпляр запроса Сервера к Агенту
        /// </summary>
        /// <param name="agentId">Id Агента</param>
        /// <param name="localTime">Локальное время Агента</param>
        /// <param name="name">Имя Агент</param>
        public AgentGetTask(Guid? agentId, long localTime, string name)
            : base(agentId, localTime, name) { }

        /// <summary>
        /// Прототип интерфейса visitor'а для Агента
        /// </summary>
        /// <param name="visitor">visitor</param>
        /// <returns>Ответ сервера</returns>
        public override ServerResponse Process(AgentRequestVisitor visitor)
        {
            // Calls the visitor's AgentGetTask overload; a subclass needs its own override to be
            // told apart.
            return visitor.Visit(this);
        }
    }

    /// <summary>
    /// Информация об агенте
    /// </summary>
    [DataClass("AgentInfo")]
    public class AgentInfo : AgentOkResult
    {
        /// <summary>
        /// The list is readonly and never null; entries are added through the getter.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<AgentDeviceInfo> agentDevices = new List<AgentDeviceInfo>();

        /// <summary>
        /// Defaults to empty, and the setter rejects null.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string installedUICulture = string.Empty;

        /// <summary>
        /// The value stays 0 when not supplied, as with the single-argument constructor.
        /// </summary>
        private int oemCodePage;

        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public AgentInfo() { }

        /// <summary>
        /// Создает экземпляр ответа Агента
        /// </summary>
        /// <param name="agentId">Id Агента</param>
        /// <param name="localTime">Локальное время Агента</param>
        /// <param name="name">Имя Агент</param>
        /// <param name="taskId">Id задания</param>
        /// <param name="success">Флаг успешного выполнения</param>
        /// <param name="message">Сообщение</param>
        /// <param name="warnings">Флаг наличия предупреждения</param>
        /// <param name="installedUICulture">Культура языкового пакета, установленного в операционной системе</param>
        /// <param name="oemCodePage">Номер кодировки, используемый в операционной системе для не-Unicode консольных приложений</param>
        public AgentInfo(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings, string installedUICulture, int oemCodePage)
            : base(agentId, localTime, name, taskId, success, message, warnings)
        {
            this.installedUICulture = installedUICulture;
            this.oemCodePage = oemCodePage;
        }

        /// <summary>
        /// Only the culture is set here. oemCodePage stays 0, and base fields keep what the base
        /// parameterless constructor leaves.
        /// </summary>
        public AgentInfo(string installedUICulture)
        {
            this.installedUICulture = installedUICulture;
        }

        /// <summary>
        /// Информация об агентских устройствах
        /// </summary>
        public List<AgentDeviceInfo> AgentDevices
        {
            get { return agentDevices; }
        }

        /// <summary>
        /// Культура языкового пакета, установленного в операционной системе
        /// </summary>
        public string InstalledUICulture
        {
            get { return installedUICulture; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                installedUICulture = value;
            }
        }

        /// <summary>
        /// Номер кодировки, используемый в операционной системе для не-Unicode консольных приложений
        /// </summary>
        public int OemCodePage
        {
            get { return oemCodePage; }
            set { oemCodePage = value; }
        }
    }

    /// <summary>
    /// Ответ Агента
    /// </summary>
    [DataClass("AgentMessage")]
    public class AgentMessage : ServerResponse
    {
        /// <summary>
        /// Both ids are nullable and stay null after the protected constructor.
        /// </summary>
        private Guid? id;
        private Guid? deviceId;

        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        protected AgentMessage()
        {
        }

        /// <summary>
        /// Создает экземпляр запроса Сервера к Агенту
        /// </summary>
        /// <param name="id">Id запроса</param>
        /// <param name="deviceId">Id устройства</param>
        public AgentMessage(bool success, Guid? id, Guid? deviceId)
            : base(success)
        {
            this.id = id;
            this.deviceId = deviceId;
        }

        /// <summary>
        /// Id запроса
        /// </summary>
        public Guid? Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Id устройства
        /// </summary>
        public Guid? DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        /// <summary>
        /// Проверяет тип сообщения, отправленного Агентом, и вызывает соответствующий метод обработчика сообщений
        /// </summary>
        /// <typeparam name="T">Тип сообщения</typeparam>
        /// <param name="result">Полученное сообщение</param>
        /// <param name="callback">Обработчик</param>
        public void CheckAndCall<T>(AgentOkResult result, ICallback<T> callback)
            where T : AgentOkResult
        {
            // The cast throws InvalidCastException when result is not a T, and that case is
            // reported through Failed instead of propagating. A null result casts without
            // throwing, so Completed receives null. The try also covers Completed, so an
            // InvalidCastException raised by the handler itself is reported the same way.
            try
            {
                callback.Completed((T)result);
            }
            catch (InvalidCastException)
            {
                AgentErrorResult error = new AgentErrorResult();
                // The resource string takes two placeholders: {0} is the runtime type name of the
                // received result and {1} is the fixed agent name, in that order.
                error.Message = string.Format(Resources.AgentMessageInvalidResultTypeObtained,
                    result.GetType().Name,
                    "braratro Agent");
                callback.Failed(error);
            }
        }
    }

    /// <summary>
    /// Запрос приостановки выполнения задания Агента
    /// </summary>
    [DataClass("AgentMsgPause")]
    public class AgentMsgPause : AgentMessage
    {
        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        protected AgentMsgPause()
        {
        }

        /// <summary>
        /// Создает экземпляр запроса приостановки выполнения задания Агента
        /// </summary>
        /// <param name="success">Выполнен ли запрос</param>
        /// <param name="id">Id запроса</param>
        /// <param name="deviceId">Id устройства</param>
        public AgentMsgPause(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }

    /// <summary>
    /// Запрос возобновления выполнения задания Агента
    /// </summary>
    [DataClass("AgentMsgResume")]
    public class AgentMsgResume : AgentMessage
    {
        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        protected AgentMsgResume()
        {
        }

        /// <summary>
        /// Создает экземпляр запроса возобновления выполнения задания Агента
        /// </summary>
        /// <param name="success">Выполнен ли запрос</param>
        /// <param name="id">Id запроса</param>
        /// <param name="deviceId">Id устройства</param>
        public AgentMsgResume(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }

    /// <summary>
    /// Запрос запуска выполнения задания Агента
    /// </summary>
    [DataClass("AgentMsgStart")]
    public class AgentMsgStart : AgentMessage
    {
        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        protected AgentMsgStart()
        {
        }

        /// <summary>
        /// Создает экземпляр запроса запуска выполнения задания Агента
        /// </summary>
        /// <param name="success">Выполнен ли запрос</param>
        /// <param name="id">Id запроса</param>
        /// <param name="deviceId">Id устройства</param>
        public AgentMsgStart(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }

    /// <summary>
    /// Запрос остановки выполнения задания Агента
    /// </summary>
    [DataClass("AgentMsgStop")]
    public class AgentMsgStop : AgentMessage
    {
        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        protected AgentMsgStop()
        {
        }

        /// <summary>
        /// Создает экземпляр запроса остановки выполнения задания Агента
        /// </summary>
        /// <param name="success">Выполнен ли запрос</param>
        /// <param name="id">Id запроса</param>
        /// <param name="deviceId">Id устройства</param>
        public AgentMsgStop(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }
}

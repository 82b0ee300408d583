using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Драйвер обработки карт клиентов, через которые проводятся операции Эпитома.
    /// </summary>
    [DataClass("EpitomeDriver")]
    public class EpitomeDriver : CardProcessingDriver
    {
        /// <summary>
        /// Конструктор по умолчанию, необходимый для работы сериализации.
        /// <para>
        /// Несмотря на то, что этот конструктор открытый, не рекомендуется его вызывать из кода на C#,
        /// т.к. он предназначен только для нужд RPC.
        /// </para>
        /// </summary>
        [Obsolete(
            "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.",
            false)]
        public EpitomeDriver()
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public EpitomeDriver(CardProcessingDevice device, EpitomeDriverSettings epitomeDriverSettings)
            : base(device)
        {
            // Settings are not checked for null, and the parameterless constructor leaves them
            // null.
            this.epitomeDriverSettings = epitomeDriverSettings;
        }

        private EpitomeDriverSettings epitomeDriverSettings;

        /// <summary>
        /// Настройки Эпитома.
        /// </summary>
        public EpitomeDriverSettings EpitomeDriverSettings
        {
            get { return epitomeDriverSettings; }
            set { epitomeDriverSettings = value; }
        }

        /// <summary>
        /// Наименование драйвера.
        /// </summary>
        public override string Name
        {
            // Read from resources on each call, so the text follows the current UI culture.
            get { return Brarovo.Data.Properties.Resources.EpitomeDriverName; }
        }

        /// <summary>
        /// Описание драйвера.
        /// </summary>
        public override string Description
        {
            // Also read from resources on each call.
            get { return Properties.Resources.EpitomeDriverName; }
        }

        /// <summary>
        /// Модель устройства, которое обслуживается драйвером.
        /// </summary>
        public override string AgentModel { get { return "EpitomeDriver"; } }

        /// <summary>
        /// Тип драйвера.
        /// </summary>
        public override AgentDriverType DriverType { get { return AgentDriverType.Virtual; } }
    }
}

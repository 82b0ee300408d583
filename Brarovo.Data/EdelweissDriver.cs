using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Драйвер обработки карт клиентов, через которые проводятся операции Эдльвейса.
    /// </summary>
    [DataClass("EdelweissDriver")]
    public class EdelweissDriver : CardProcessingDriver
    {
        /// <summary>
        /// Конструктор по умолчанию, необходимый для работы сериализации.
        /// <para>
        /// Несмотря на то, что этот конструктор открытый, не рекомендуется его вызывать из кода на C#, т.к. он предназначен только для нужд RPC.
        /// </para>
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.", false)]
        public EdelweissDriver() { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public EdelweissDriver(CardProcessingDevice device, EdelweissDriverSettings edelweissDriverSettings)
            : base(device)
        {
            // Settings are not checked for null, and the parameterless constructor leaves them
            // null.
            this.edelweissDriverSettings = edelweissDriverSettings;
        }

        private EdelweissDriverSettings edelweissDriverSettings;

        /// <summary>
        /// Настройки Эдьвейоса.
        /// </summary>
        public EdelweissDriverSettings EdelweissDriverSettings
        {
            get { return edelweissDriverSettings; }
            set
            {
                edelweissDriverSettings = value;
            }
        }

        /// <summary>
        /// Наименование драйвера.
        /// </summary>
        public override string Name
        {
            // Read from resources on each call, so the text follows the current UI culture.
            get { return Properties.Resources.EdelweissDriverName; }
        }

        /// <summary>
        /// Описание драйвера.
        /// </summary>
        public override string Description
        {
            get { return Brarovo.Data.Properties.Resources.EdelweissDriverName; }
        }

        /// <summary>
        /// Модель устройства, которое обслуживается драйвером.
        /// </summary>
        public override string AgentModel
        {
            // A fixed literal, so it does not follow a rename of the class.
            get { return "EdelweissDriver"; }
        }

        /// <summary>
        /// Тип драйвера.
        /// </summary>
        public override AgentDriverType DriverType
        {
            // Every EdelweissDriver reports Virtual, whatever its device or settings.
            get { return AgentDriverType.Virtual; }
        }
    }
}

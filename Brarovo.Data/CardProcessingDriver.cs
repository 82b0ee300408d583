using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Абстрактный класс драйвера обработчика карт клиентов лояльности.
    /// </summary>
    [DataClass("CardProcessingDriver")]
    public abstract class CardProcessingDriver : AgentDriver
    {
        /// <summary>
        /// Конструктор по умолчанию, необходимый для работы сериализации.
        /// </summary>
        public CardProcessingDriver() {}

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="device">Устройство.</param>
        protected CardProcessingDriver(CardProcessingDevice device)
        {
            // The device may be null here and stays null after the parameterless constructor; the
            // setter does not check either.
            this.device = device;
        }

        private CardProcessingDevice device;

        /// <summary>
        /// Устройство обработки карт клиентов.
        /// </summary>
        public CardProcessingDevice Device
        {
            get { return device; }
            set
            {
                device = value;
            }
        }

        /// <summary>
        /// Наименование драйвера.
        /// </summary>
        public abstract String Name { get; }

        /// <summary>
        /// Описание драйвера.
        /// </summary>
        public abstract String Description { get; }

        /// <summary>
        /// Модель устройства, которое обслуживается драйвером.
        /// </summary>
        public abstract String AgentModel { get; }

        /// <summary>
        /// Тип драйвера.
        /// </summary>
        public abstract AgentDriverType DriverType { get; }

        /// <summary>
        /// Устаревшее устройство.
        /// </summary>
        public bool IsObsolete
        {
            // Not virtual, so every driver read through this type reports false; a subclass can
            // only hide it with new.
            get { return false; }
        }
    }
}

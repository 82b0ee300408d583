using System;
using System.Runtime.Serialization;

using JetBrains.Annotations;

namespace IxteMex.Api.Delivery.Exceptions
{
    /// <summary>
    /// Исключение, выбрасываемое при неверных настройках доставки.
    /// </summary>
    [Serializable]
    class DeliveryPluginConfigurationException : ApplicationException
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeliveryPluginConfigurationException"/>.
        /// </summary>
        public DeliveryPluginConfigurationException()
        {

        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeliveryPluginConfigurationException"/> с указанием сообщения об ошибке.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        public DeliveryPluginConfigurationException(string message)
            : base(message)
        {

        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeliveryPluginConfigurationException"/> с указанием сообщения об ошибке и внутреннего исключения.
        /// </summary>
        /// <param name="message">Сообщение об ошибке.</param>
        /// <param name="innerException">Внутреннее исключение.</param>
        public DeliveryPluginConfigurationException(string message, Exception innerException)
            : base(message, innerException)
        {

        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeliveryPluginConfigurationException"/> путем десеариализации объекта.
        /// </summary>
        /// <param name="info">Сериализированные данные объекта об исключении.</param>
        /// <param name="context">Контекст сериализации.</param>
        protected DeliveryPluginConfigurationException(
            [NotNull] SerializationInfo info, 
            StreamingContext context) 
            : base (info, context)
        {

        }
    }
}

using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Устройство "Клиентский дисплей"
    /// (устройство, настроенное в справочнике адресов рабочих мест на использование в качетстве клиентского дисплея)
    /// </summary>
    public sealed class CustomerDisplayDevice : AgentDevice, IRmsAssignable<Brarovo.Data.CustomerDisplayDevice>
    {
        /// <summary>
        /// Конвертация из объекта типа <see cref="Brarovo.Data.CustomerDisplayDevice"/>, полученного из RMS.
        /// </summary>
        /// <param name="source">Исходный объект</param>
        /// <param name="cache">Десериализационный кэш сущностей CashServer по их идентификаторам</param>
        public void ConvertFrom(Brarovo.Data.CustomerDisplayDevice source, IDeserializationContext cache)
        {
            // All fields come from the shared agent-device reading; this type adds none of its
            // own.
            ReadAgentDeviceFields(source, cache);
        }
    }
}

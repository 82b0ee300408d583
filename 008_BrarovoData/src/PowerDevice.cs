using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Устройство Агента: Электропитание
    /// </summary>
    [RootEntity]
    [DataClass("PowerDevice")]
    public class PowerDevice : AgentDevice
    {
        /// <summary>
        /// The map is readonly and created once, so it is never null. Callers change its contents
        /// through the getter rather than replacing it. Keys are Table instances, so lookups depend
        /// on how Table defines equality.
        /// </summary>
        [HasDefaultValue]
        [NotNullField]
        private readonly Dictionary<Table, int> tableChannelMap = new Dictionary<Table, int>();

        /// <summary>
        /// Служебный конструктор. Не используйте
        /// </summary>
        protected PowerDevice() {}

        /// <summary>
        /// Создает экземпляр устройства Агента
        /// </summary>
        /// <param name="id">Id устройства</param>
        /// <param name="name">Имя устройства</param>
        /// <param name="agentId">Id Агента-владельца</param>
        /// <param name="driver">Драйвер</param>
        public PowerDevice(Guid id, LocalizableValue name, Guid? agentId, AgentDriver driver)
            : base(id, name, agentId, driver) { }

        /// <summary>
        /// Создает экземпляр устройства Агента
        /// </summary>
        /// <param name="id">Id устройства</param>
        /// <param name="name">Имя устройства</param>
        public PowerDevice(Guid id, LocalizableValue name)
            : base(id, name)
        {
        }

        /// <summary>
        /// Словать каналов Тв-тюнера, соответствующих столам.
        /// </summary>
        public Dictionary<Table, int> TableChannelMap
        {
            get { return tableChannelMap; }
        }
    }
}

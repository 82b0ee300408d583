using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Драйвер весов
    /// </summary>
    [DataClass("ScaleDeviceDriver")]
    public abstract class ScaleDeviceDriver : AgentDriver
    {
        /// <summary>
        /// Название
        /// </summary>
        public abstract String Name { get; }

        /// <summary>
        /// Описание
        /// </summary>
        public abstract String Description { get; }

        /// <summary>
        /// Тип драйвера
        /// </summary>
        public abstract AgentDriverType DriverType { get; }
        
        /// <summary>
        /// Название весов для серверного драйвера агента
        /// </summary>
        public abstract String ScaleName { get; }

        /// <summary>
        /// Subclasses override this to choose the agent model key; only ExternalScaleDriver does so
        /// here.
        /// </summary>
        public virtual String AgentModel { get { return "ScaleDeviceDriver"; } }

        /// <summary>
        /// This is not virtual and is always false, so no driver shown can be marked obsolete.
        /// </summary>
        public Boolean IsObsolete { get { return false; } }
    }
}

using System.Collections.ObjectModel;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Настройки ЕГАИС для подразделения.
    /// </summary>
    public interface IEgaisSettings
    {
        /// <summary>
        /// Множество терминалов, задействованных в ЕГАИС в рамках данного подразделения.
        /// </summary>
        ReadOnlyCollection<IEgaisSettingsItem> Settings { get; }

        /// <summary>
        /// Количество дней хранения марок.
        /// </summary>
        int MarkKeepDays { get; }
    }
}

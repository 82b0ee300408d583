using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Данные о настройках ЕГАИС для конкретного терминала.
    /// </summary>
    public interface IEgaisSettingsItem
    {
        /// <summary>
        /// Наименование терминала.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Регистрационный номер объекта ЕГАИС.
        /// </summary>
        string FsRarId { get; }

        /// <summary>
        /// Идентификатор терминала.
        /// </summary>
        Guid? TerminalId { get; }

        /// <summary>
        /// Терминалы, на которых разрешён ввод марок.
        /// </summary>
        ICollection<Guid> AllowedTerminals { get; }
    }
}

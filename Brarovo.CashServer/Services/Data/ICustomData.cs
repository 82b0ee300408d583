using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Представляет пользовательские данные в CashServer
    /// </summary>
    public interface ICustomData : ISynchronizedFrontEntity
    {
        /// <summary>
        /// Id модуля, которому принадлежит пользовательский данный
        /// </summary>
        int ModuleId { get; }

        /// <summary>
        /// Ключ 
        /// Модуль может хранить одиночные данные используя только этот ключ
        /// </summary>
        string Key { get; }

        /// <summary>
        /// Значение ключа
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Дата последнего доступа
        /// </summary>
        DateTime LastAccessDate { get; }
    }
}

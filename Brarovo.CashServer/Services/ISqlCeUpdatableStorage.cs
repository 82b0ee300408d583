using System;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Обновляемое хранилище SqlCe
    /// </summary>
    public interface ISqlCeUpdatableStorage : IDisposable
    {
        /// <summary>
        /// Проверяет SqlCe-БД на соответствие моделям и перезаписывает в случае несоответствия.
        /// </summary>
        /// <returns>Путь к SQLite-БД.</returns>
        string CheckAndUpdateSqlCeStorage();
    }
}

using log4net;
using System.Collections.Generic;
using System.Data.Common;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Перенос данных из старой SqlCe-БД в SQLite-БД прозрачно (без участия пользователя), данное дейтсвие необходимо
    /// при умном обновлении, т.к. необходимо сохранить данные со старой версии программы.
    /// </summary>
    public interface ISqlCeToSQLiteMigrator
    {
        /// <summary>
        /// Расширение файла SqlCe-БД
        /// </summary>
        string FileExtensionSqlCe { get; }

        /// <summary>
        /// Формат строки подключения к SqlCe-БД
        /// </summary>
        string ConnectionStringFormatSqlCe { get; }

        /// <summary>
        /// Перечислить все старые SqlCe-БД и новые SQLite-БД, которые расположены в текущей директории
        /// </summary>
        (IReadOnlyList<string> databasesSqlCe, IReadOnlyList<string> databasesSQLite) EnumerateSqlCeAndSQLiteDatabases(ILog log);
        
        /// <summary>
        /// Создать подключение к SqlCe-БД по пути к файлу БД
        /// </summary>
        DbConnection CreateSqlCeDatabaseConnection(string databaseFilePathSqlCe);

        /// <summary>
        /// Выполнить копирование настроек лока из SqlCe-БД в SQLite-БД
        /// </summary>
        void CopyLocksFromSqlCeToSQLite(DbConnection connectionSqlCe, string databaseFilePathSQLite, ILog log, IReadOnlyList<System.Type> allITableTypes);

        /// <summary>
        /// Выполнить копирование данных из SqlCe-БД в SQLite-БД.
        /// </summary>
        void CopyDataFromSqlCeToSQLite(CashServerDatabase database, ILog log, IReadOnlyList<System.Type> allITableTypes);

    }
}

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Helpers;
using IxteMex.Common.Core;

namespace Brarovo.CashServer.Services.Diagnostics
{
    /// <summary>
    /// Проверяет размер базы данных и предупреждает, если он достигает установленного порога.
    /// </summary>
    internal sealed class DatabaseSizeChecker : IDiagnosticChecker
    {
         /// <summary>
         /// Read once when the checker is created, so the path does not follow later changes to the
         /// home path.
         /// </summary>
         private readonly string dbPath = HomePathHelper.EntitiesDbPath;

        /// <summary>
        /// Выполняет проверку размера базы данных и формирует сообщение о результате проверки.
        /// </summary>
        public IDiagnosticCheckerModel Execute()
        {
            // Configuration is read on every run, so a threshold change takes effect on the next
            // check.
            var config = ServiceFactory.Instance.Config.CashServerConfig;
            // A threshold of zero turns the check off.
            long thresholdSize = config.MaximumEntitiesDatabaseSizeWarningMB;

            // Определяем, необходимо ли производить проверку размера БД
            if (thresholdSize == 0)
                return DiagnosticCheckerModel.CreateDatabaseSizeChecker(MessageType.Notification, 0);

            // The size is compared directly with the value from the setting named in megabytes, so
            // both must be in the same unit.
            long databaseSize = DatabaseSizeHelper.GetDatabaseSize(dbPath);
            // Strictly greater: a size equal to the threshold produces no warning.
            bool thresholdIsExceeded = databaseSize > thresholdSize;

            // Размер БД не превышает установленное ограничение
            if (!thresholdIsExceeded)
                return DiagnosticCheckerModel.CreateDatabaseSizeChecker(MessageType.Notification, 0);

            // Размер БД превышает установленное ограничение
            return DiagnosticCheckerModel.CreateDatabaseSizeChecker(MessageType.Warning, databaseSize);
        }
    }
}

/*
 * Carries the result of a diagnostic check: a severity type, a text for the log and a text to show
 * the user. Two factory methods build it, one for free disk space and one for database size. A
 * Notification leaves both texts null. A Warning or Error puts the measured value in MB and the
 * threshold into the log text, and takes the user message from localized resources. The thresholds
 * are read from the configuration each time a method is called.
 */
using System;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Модель диагностики.
    /// </summary>
    public sealed class DiagnosticCheckerModel : IDiagnosticCheckerModel
    {
        public string LogText { get; }

        public string MessageText { get; }

        public MessageType Type { get; }


        public DiagnosticCheckerModel(MessageType type, string logText, string messageText)
        {
            Type = type;
            LogText = logText;
            MessageText = messageText;
        }

        /// <summary>
        /// Создать модель для проверки свободного места на диске.
        /// </summary>
        /// <param name="type">Тип модели.</param>
        /// <param name="freeSpace">Доступное кол-во свободного места на диске.</param>
        /// <returns>Модель для диагностики места на диске.</returns>
        public static DiagnosticCheckerModel CreateFreeSpaceChecker(MessageType type, long freeSpace)
        {
            switch (type)
            {
                case MessageType.Notification:
                    return new DiagnosticCheckerModel(type, null, null);
                case MessageType.Warning:
                    // For example, freeSpace 500 gives "Currently available: 500 MB" followed by
                    // the configured warning threshold.
                    var logTextWarning = $"Warning disk space threshold exceeded! Currently available: {freeSpace} MB, warning threshold is: {ServiceFactory.Instance.Config.CashServerConfig.MinimumFreeDiskSpaceWarning} MB.";
                    var messageTextWarning = CommonUILocalResources.FreeSpaceWarning;
                    return new DiagnosticCheckerModel(type, logTextWarning, messageTextWarning);
                case MessageType.Error:
                    // Same pattern as the warning, but it uses the error threshold and the log
                    // text announces shutdown.
                    var logTextError = $"Minimal disk space threshold exceeded! Currently available: {freeSpace} MB, error threshold is: {ServiceFactory.Instance.Config.CashServerConfig.MinimumFreeDiskSpaceError} MB. Prepare for shutdown...";
                    var messageTextError = CommonUILocalResources.FreeSpaceError;
                    return new DiagnosticCheckerModel(type, logTextError, messageTextError);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Создать модель для проверки достижения предельного размера базы.
        /// </summary>
        /// <param name="type">Тип модели.</param>
        /// <param name="dbSize">Размер базы.</param>
        /// <returns>Модель для диагностики предельного размера базы.</returns>
        public static DiagnosticCheckerModel CreateDatabaseSizeChecker(MessageType type, long dbSize = 0)
        {
            // Only Notification and Warning are handled here; passing Error throws
            // ArgumentOutOfRangeException. dbSize defaults to 0, so a Notification call can leave
            // it out.
            switch (type)
            {
                case MessageType.Notification:
                    return new DiagnosticCheckerModel(type, null, null);
                    case MessageType.Warning:
                    var logTextError = $"Warning database size has been exceeded! Currently database size is: {dbSize} MB, warning threshold is: {ServiceFactory.Instance.Config.CashServerConfig.MaximumEntitiesDatabaseSizeWarningMB} MB.";
                    var messageTextError = CommonUILocalResources.DatabaseSizeWarning;
                    return new DiagnosticCheckerModel(type, logTextError, messageTextError);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}

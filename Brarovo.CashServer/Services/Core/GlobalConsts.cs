using System;

namespace Brarovo.CashServer.Services.Core
{
    /// <summary>
    /// Define constants common for Cash Server projects in the same module
    /// </summary>
    public static class GlobalConsts
    {
        /// <summary>
        /// Имя мьютекса для определения запущено ли уже приложение
        /// </summary>
        public const string UniqueFrontInstanceName = "velvoBexInstance";

        /// <summary>
        /// Аргумент имени очистки сигнатуры данных
        /// </summary>
        public const string ResetTerminalSynchronizationArgumentName = "-ResetTerminalSynchronization";

        /// <summary>
        /// Аргумент имени ожидания освобождения мьютекса UniqueFrontInstanceName
        /// </summary>
        public const string WaitPreviousInstanceShutdownArgumentName = "-WaitPreviousInstanceShutdown";

        /// <summary>
        /// Аргумент имени запуска Front в скрытом режиме
        /// </summary>
        public const string HideWindowOnStartArgumentName = "-HideWindowOnStart";

        /// <summary>
        /// Аргумент для запуска кассового приложения в режиме поддержки спец. возможностей
        /// </summary>
        public const string UseUiAutomationPeerArgumentName = "-UiAutomationPeer";

        /// <summary>
        /// Таймаут для окна оставшегося времени перед автоматическим закрытием
        /// приложения.
        /// </summary>
        public static readonly TimeSpan AutoRestartWarningMessageTimeout = TimeSpan.FromSeconds(30);
    }
}

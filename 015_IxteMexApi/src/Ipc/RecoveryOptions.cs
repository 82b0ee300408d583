namespace IxteMex.Api.Ipc
{
    using System;

    /// <summary>
    ///     Контайнер параметров отказоустойчивости процесса-надстройки.
    /// </summary>
    public sealed class RecoveryOptions
    {
        /// <summary>
        ///     Количество сбоев из-за которых плагин не будет перезапущен в течении часа по умолчанию.
        /// </summary>
        public const int DefaultMaxCrashesPerHour = 4;

        /// <summary>
        /// Shared defaults: 10 s minimum uptime and 4 crashes per hour.
        /// </summary>
        public static readonly RecoveryOptions Default =
            new RecoveryOptions(TimeSpan.FromSeconds(10), DefaultMaxCrashesPerHour);

        /// <summary>
        /// No validation; zero minimum uptime or a zero crash limit is accepted as given.
        /// </summary>
        public RecoveryOptions(TimeSpan minUptime, int maxCrashesPerHour)
        {
            MinUptime = minUptime;
            MaxCrashesPerHour = maxCrashesPerHour;
        }

        /// <summary>
        ///     Минимальное время жизни, при котором приложение будет переподнято после сбоя.
        /// </summary>
        public TimeSpan MinUptime { get; }

        /// <summary>
        ///     Максимальное количеcтво позволенных сбоев за час перед полной остановкой процесса.
        /// </summary>
        public int MaxCrashesPerHour { get; }
    }
}

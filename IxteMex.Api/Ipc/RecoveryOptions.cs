/*
 * Restart limits for a crashed plugin host: the least uptime a run must reach and the most crashes
 * allowed within one hour.
 */
using System;

namespace IxteMex.Api.Ipc
{
    /// <summary>
    /// Options to recover crashed host process for plugin.
    /// </summary>
    public sealed class RecoveryOptions
    {
        public TimeSpan MinUptime { get; }
        public int MaxCrashesPerHour { get; }

        public const int DefaultMaxCrashesPerHour = 4;

        public RecoveryOptions(TimeSpan minUptime, int maxCrashesPerHour) {
            MinUptime = minUptime;
            MaxCrashesPerHour = maxCrashesPerHour;
        }

        /// <summary>
        /// Default: at least 10 seconds of uptime and no more than 4 crashes per hour.
        /// </summary>
        public static readonly RecoveryOptions Default = new(TimeSpan.FromSeconds(10), DefaultMaxCrashesPerHour);
    }
}

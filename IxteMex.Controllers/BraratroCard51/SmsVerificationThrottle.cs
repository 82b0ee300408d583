/*
 * Keeps the last verification code sent for each order and phone pair, together with its UTC send
 * time, in a process-wide thread-safe dictionary. An entry counts as live for TimeoutSec seconds.
 * An expired entry is removed the next time it is looked up, and Remove drops an entry at any
 * time.
 */
using System;
using System.Collections.Concurrent;

namespace IxteMex.Controllers.BraratroCard51
{
    /// <summary>
    /// Запоминает отправленные гостю коды верификации в рамках заказа на время таймаута
    /// </summary>
    internal static class SmsVerificationThrottle
    {
        public const int TimeoutSec = 60;

        private static readonly ConcurrentDictionary<(Guid OrderId, string Phone), (string Code, DateTime SentAt)> Cache =
            new ConcurrentDictionary<(Guid OrderId, string Phone), (string Code, DateTime SentAt)>();

        public static bool TryGetCachedEntry(Guid orderId, string phone, out string code, out int remainingSec)
        {
            if (Cache.TryGetValue((orderId, phone), out var entry))
            {
                // Elapsed time is truncated to whole seconds: 59.9 s gives 59 and leaves 1 second
                // remaining, while at 60 s the entry has expired and is removed.
                var elapsedSec = (int)(DateTime.UtcNow - entry.SentAt).TotalSeconds;
                if (elapsedSec < TimeoutSec)
                {
                    code = entry.Code;
                    remainingSec = TimeoutSec - elapsedSec;
                    return true;
                }

                Cache.TryRemove((orderId, phone), out _);
            }

            code = null;
            remainingSec = 0;
            return false;
        }

        public static void Record(Guid orderId, string phone, string code)
        {
            // Overwrites any earlier entry for the same pair and restarts its timeout.
            Cache[(orderId, phone)] = (code, DateTime.UtcNow);
        }

        public static void Remove(Guid orderId, string phone)
        {
            Cache.TryRemove((orderId, phone), out _);
        }
    }
}

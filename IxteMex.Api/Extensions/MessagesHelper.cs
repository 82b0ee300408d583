/*
 * Decides whether a message should be kept, based on its optional expiry time. A message is
 * remembered when it has no expiry or when its expiry is longer than five minutes.
 */
using System;

namespace IxteMex.Api.Extensions
{
    internal static class MessagesHelper
    {
        public static bool ShouldRemember(this TimeSpan? expireTime)
        {
            return !expireTime.HasValue || expireTime > MaxEstimatedContextBoundMessageDuration;
        }

        private static readonly TimeSpan MaxEstimatedContextBoundMessageDuration = TimeSpan.FromMinutes(5);
    }
}

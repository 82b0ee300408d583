/*
 * A message is remembered when it has no expiry or expires after more than five minutes; exactly
 * five minutes is not enough.
 */
namespace IxteMex.Api.Extensions
{
    using System;
    
    internal static class MessagesHelper
    {
        private static readonly TimeSpan MaxEstimatedContextBoundMessageDuration = TimeSpan.FromMinutes(5);
        
        public static bool ShouldRemember(TimeSpan? expireTime)
        {
            return expireTime == null || expireTime > MaxEstimatedContextBoundMessageDuration;
        }
    }
}

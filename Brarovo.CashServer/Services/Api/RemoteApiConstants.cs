namespace Brarovo.CashServer.Services.Api
{
    public static class RemoteApiConstants
    {
        /// <summary>
        /// Renewing every 20 seconds leaves about four renewals inside each 80 second lifetime, so
        /// one or two lost requests do not expire a subscription.
        /// </summary>
        public const int SubscriptionTtl = 80; // secs
        
        // need to send renew requests more often than subscription expiration time to account network lags
        public const int RenewPeriod = 20; // secs 
        
        public const int JanitorCleanupPeriod = 25; // secs
        
        /// <summary>
        /// Requested leases are expected to fall between 5 and 300 seconds.
        /// </summary>
        public const int MinLeaseSeconds = 5; // secs
        
        public const int MaxLeaseSeconds = 300; // secs
    }
}

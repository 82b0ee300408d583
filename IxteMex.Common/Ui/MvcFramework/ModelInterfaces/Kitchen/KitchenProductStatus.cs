using System;
using Brarovo.CashServer.Services;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// Class represents <see cref="KitchenProductCookingStatus"/> status with <see cref="KitchenProductUrgencyStatus"/> urgency status.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ToActionLogString()}")]
    public sealed class KitchenProductStatus
    {
        /// <summary>
        /// Returns cancelled status.
        /// </summary>
        public static KitchenProductStatus Cancelled => GetOrCreate(KitchenProductCookingStatus.Cancelled, null);

        /// <summary>
        /// Returns default status.
        /// </summary>
        public static KitchenProductStatus Default => GetOrCreate(KitchenProductCookingStatus.Queued, null);

        /// <summary>
        /// Cooking status.
        /// </summary>
        public KitchenProductCookingStatus CookingStatus { get; }

        /// <summary>
        /// Urgency status.
        /// </summary>
        public KitchenProductUrgencyStatus? UrgencyStatus { get; }

        /// <summary>
        /// Returns existing or creates new instance of <see cref="KitchenProductStatus"/>.
        /// </summary>
        /// <param name="cookingStatus"><see cref="KitchenProductCookingStatus"/>.</param>
        /// <param name="urgencyStatus"><see cref="KitchenProductUrgencyStatus"/>.</param>
        public static KitchenProductStatus GetOrCreate(KitchenProductCookingStatus cookingStatus, KitchenProductUrgencyStatus? urgencyStatus)
        {
            // Each cooking/urgency pair is interned, so callers with the same pair share one
            // instance. Under a race, GetOrAdd may run the factory twice but returns only one
            // stored value.
            return Cache.GetOrAdd((cookingStatus, urgencyStatus), key => new KitchenProductStatus(key.Item1, key.Item2));
        }

        /// <summary>
        /// Returns the string representation of status.
        /// </summary>
        public override string ToString()
        {
            return ToActionLogString();
        }

        /// <summary>
        /// Provides the readable string representation of status.
        /// Used for ActionLog.
        /// </summary>
        public string ToActionLogString()
        {
            // A null urgency is written as "<null>" so it can be told apart from a real value.
            return $"Cooking status={CookingStatus}, Urgency status={(UrgencyStatus.HasValue ? UrgencyStatus.Value.ToString() : "<null>")}";
        }

        /// <summary>
        /// Determines whether two specified object have the same value.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Value equality is kept even though instances are interned, so a copy compared by
            // value still matches.
            return obj is KitchenProductStatus status &&
                   CookingStatus == status.CookingStatus &&
                   UrgencyStatus == status.UrgencyStatus;
        }

        /// <summary>
        /// Generates hash.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(CookingStatus, UrgencyStatus);
        }

        /// <summary>
        /// Private so that instances come only from GetOrCreate and the cache.
        /// </summary>
        private KitchenProductStatus(KitchenProductCookingStatus cookingStatus, KitchenProductUrgencyStatus? urgencyStatus)
        {
            CookingStatus = cookingStatus;
            UrgencyStatus = urgencyStatus;
        }

        /// <summary>
        /// Static and shared for the whole process. It only grows, and is bounded by the number of
        /// enum pairs.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<(KitchenProductCookingStatus, KitchenProductUrgencyStatus?), KitchenProductStatus> Cache =
            new System.Collections.Concurrent.ConcurrentDictionary<(KitchenProductCookingStatus, KitchenProductUrgencyStatus?), KitchenProductStatus>();
    }
}

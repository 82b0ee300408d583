/*
 * Defines the deletion method that removes order items without a write-off. Unlike the cafe
 * variant, it passes no display name, so its Name is null.
 */
using Newtonsoft.Json;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Data
{
    internal sealed class NowriteoffDeletionMethod : OrderDeletionMethod
    {
        private const string MethodId = "nowo_dm";

        /// <summary>
        /// Json.NET builds instances through this constructor, and it leaves the base fields unset.
        /// </summary>
        [JsonConstructor]
        private NowriteoffDeletionMethod() {}

        public NowriteoffDeletionMethod(IRemovalType removalType, string comment)
            : base(MethodId, null, removalType, comment)
        {
        }

        public override bool ShouldWriteoff => false;

        /// <summary>
        /// This method maps to the NonWriteoff deletion type.
        /// </summary>
        public override DeletionMethodType DeletionMethodType => DeletionMethodType.NonWriteoff;
    }
}

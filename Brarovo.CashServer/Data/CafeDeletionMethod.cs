/*
 * Defines the deletion method that writes removed order items off to the cafe. It passes a fixed
 * id, a localized display name, the removal type and the comment to the shared base.
 */
using Newtonsoft.Json;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Data
{
    internal sealed class CafeDeletionMethod : OrderDeletionMethod
    {
        private const string MethodId = "cafe_dm";

        /// <summary>
        /// Json.NET builds instances through this constructor, and it sets no base fields itself.
        /// </summary>
        [JsonConstructor]
        private CafeDeletionMethod()
        {
        }

        public CafeDeletionMethod(IRemovalType removalType, string comment)
            : base(MethodId, CashServerLocalResources.CafeDeletionMethodName, removalType, comment)
        {
        }

        public override bool ShouldWriteoff => true;

        public override DeletionMethodType DeletionMethodType => DeletionMethodType.WriteoffToCafe;
    }
}

/*
 * Holds an order-item comment together with a deleted flag. The public constructor rejects null
 * and whitespace-only text and stores the text trimmed.
 */
namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    using System;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.Framework.Data;

    [CashServerDataClass]
    public sealed class ProductOrderItemComment : IProductOrderItemComment
    {
        private readonly string comment;

        [DontSerializeIfDefaultValue]
        private readonly bool deleted;

        // serialization only
        private ProductOrderItemComment() {}

        public ProductOrderItemComment (string comment, bool deleted)
        {
            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }

            // Example: "  hi " is stored as "hi", while "   " trims to empty and throws.
            var trimmedComment = comment.Trim();
            if (trimmedComment == string.Empty)
            {
                throw new ArgumentOutOfRangeException("comment", comment, "Comment must be non-empty string");
            }

            this.comment = trimmedComment;
            this.deleted = deleted;
        }

        /// <summary>
        /// An instance made through the parameterless constructor has no comment set, so the getter
        /// returns an empty string instead of null.
        /// </summary>
        public string Comment { get { return this.comment ?? string.Empty; } }

        public bool Deleted { get { return this.deleted; } }
    }
}

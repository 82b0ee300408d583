using System;

namespace IxteMex.Api.Data.Kitchen
{
    /// <summary>
    /// The comment of a kitchen order item.
    /// </summary>
    [Serializable]
    public sealed class KitchenOrderItemCommentDto
    {
        public string Comment { get; set; }

        public bool Deleted { get; set; }
    }
}

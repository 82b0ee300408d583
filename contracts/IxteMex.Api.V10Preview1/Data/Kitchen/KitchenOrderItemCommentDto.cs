using System;

namespace IxteMex.Api.Data.Kitchen
{
    [Serializable]
    public class KitchenOrderItemCommentDto
    {
        public string Comment { get; set; }
        public bool Deleted { get; set; }
    }
}

namespace IxteMex.Api.Data.Kitchen
{
    public class KitchenOrderItemCommentDto
    {
        public string Comment { get; set; }

        public bool Deleted { get; set; }
    }
}

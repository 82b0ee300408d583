using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Common
{
    public class ChangedEntities<T>
    {
        public ChangedEntities(ChangedEntity<IDeliveryOrder>[] iDeliveryOrder, int revisionFrom)
        {
            IDeliveryOrder = iDeliveryOrder;
            RevisionFrom = revisionFrom;
        }

        public ChangedEntity<IDeliveryOrder>[] IDeliveryOrder { get; set; }

        public int RevisionFrom { get; set; }
    }
}

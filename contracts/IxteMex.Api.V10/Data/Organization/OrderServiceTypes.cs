namespace IxteMex.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
        COURIER_ORDER,
        COURIER_SERVICE,
        CommonOrder,
        Courier,
        DeliveryByClient,
        DeliveryByCourier,
        DeliveryOrder,
        DeliveryPickUp,
        PreOrder,
        SELF_SERVICE,
        SelfService,
        Common,
        NotSet,
        Delivery,
        DeliveryPickup,
        RoomService,
        COMMON,
        DELIVERY,
        ForHere,
        Takeout,
        WithCar,
    }
}

namespace IxteMex.Api.Data.Orders
{
    public interface IBraratroCard51CouponInfo
    {
        string Series { get; }
        string Number { get; }
        bool Applied { get; }
    }
}

namespace IxteMex.Api.Data.Orders
{
    public interface IBraratroCard51CouponInfo
    {
        bool Applied { get; }
        string Number { get; }
        string Series { get; }
    }
}

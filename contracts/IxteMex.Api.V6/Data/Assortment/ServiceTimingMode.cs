namespace IxteMex.Api.Data.Assortment
{
    public enum ServiceTimingMode
    {
        Absolute,
        Relative,
    }
}

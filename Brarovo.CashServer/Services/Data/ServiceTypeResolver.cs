namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Resolver of an order type (IOrderType) that a data contract member names in its XML mapping.
    /// </summary>
    public sealed class ServiceTypeResolver
    {
    }
}

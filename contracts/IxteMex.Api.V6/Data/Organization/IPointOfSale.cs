using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;

namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// IPointOfSale of plug-in API V6 (implemented by PointOfSale).
    /// </summary>
    public interface IPointOfSale : IEntity
    {
        string Name { get; }
        bool IsMain { get; }
        IConception Conception { get; }
        ICashRegisterInfo CashRegister { get; }
    }
}

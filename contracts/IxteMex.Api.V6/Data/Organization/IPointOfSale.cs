using Device;
using IxteMex.Api.Data.Common;

namespace Organization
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

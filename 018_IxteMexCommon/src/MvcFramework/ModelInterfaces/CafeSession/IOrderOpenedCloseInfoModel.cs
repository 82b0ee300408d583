/*
 * Close-session entry for an opened order, together with its table name.
 */
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession
{
    public interface IOrderOpenedCloseInfoModel : IOrderBaseCloseInfoModel
    {
        IOpenedOrderInfoModel Order { get; }

        string TableName { get; }
    }
}

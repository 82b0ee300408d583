using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Entities a report template can query.</summary>
    public interface IEntitiesProvider
    {
        IEnumerable<IReserve> GetAllReserves();
        IEnumerable<IOrder> GetAllOrders();
        IEnumerable<IOrder> GetAllNotDeletedNotBoundToNonStartedReservesOrdersBySession(ICafeSession session);
        IEnumerable<IRestaurantSection> GetAllNotDeletedSectionsWithAnyTablesByGroup(IGroup group);
        IEnumerable<IPaymentType> GetAllPaymentTypes();
        IEnumerable<IPaymentSystem> GetAllPaymentSystems();
        IEnumerable<IEgaisUnsealProduct> GetAllEgaisUnsealedProducts();
        IEnumerable<IDelivery> GetAllNotDeletedDeliveries();
        IEnumerable<ICommonGroup> GetProblemOperationsEvents(bool allTerminalsEvents, DateTime dateBegin, DateTime dateEnd);
        IEnumerable<IWaiterDebtItem> GetAllWaiterDebtItemsByCashRegister(ICashRegister cashRegister);
    }
}

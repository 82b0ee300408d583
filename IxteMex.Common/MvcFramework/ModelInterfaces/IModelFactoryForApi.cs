using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Common.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// The part of the model factory the plug-in API may call; ModelFactoryForApi resolves it
    /// from the container.
    /// </summary>
    public interface IModelFactoryForApi
    {
        ISessionModelBase ActiveSessionForApi { get; }

        IMultiCashRegistersPaymentModeSelectionModelBase GetMultiCashRegistersPaymentModeSelectionForApi(IGroup currentGroup, IEnumerable<Pair<ICashRegister, IDishOrderEntry>> cashRegistersWithOrderItem, IBaseOrder order);

        IList<IOrderDeliveryCloseInfoModelBase> GetDeliveriesForCloseCafeSessionForApi(Guid sessionId);
    }
}

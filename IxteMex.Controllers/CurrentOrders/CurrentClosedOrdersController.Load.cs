using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers.CurrentOrders
{
    /// <summary>
    /// The closed orders the screen lists: those of the current sessions that match, then the
    /// server's past orders (which leave out the current ones). Null when the server can't be
    /// asked, so the list is emptied.
    /// </summary>
    public sealed partial class CurrentClosedOrdersController
    {
        IEnumerable<IClosedOrderBaseModel> LoadOrdersByDate(DateTime date)
        {
            return LoadOrders(o => o.CloseTime.InRange(date.StartOfDay(), date.EndOfDay()),
                Controllers.GetPastOrdersOperationsController().GetPastOrders(date.StartOfDay(), date.EndOfDay()));
        }

        IEnumerable<IClosedOrderBaseModel> LoadOrdersByNumber(int number)
        {
            return LoadOrders(o => o.Number == number, Controllers.GetPastOrdersOperationsController().GetPastOrders(number));
        }

        IEnumerable<IClosedOrderBaseModel> LoadOrdersByExternalNumber(string externalNumber)
        {
            return LoadOrders(o => o.ExternalNumber == externalNumber,
                Controllers.GetPastOrdersOperationsController().GetPastOrders(externalNumber));
        }

        static IEnumerable<IClosedOrderBaseModel> LoadOrders(Func<IClosedOrderBaseModel, bool> currentOrderFilter, IReadOnlyList<PastOrder> pastOrders)
        {
            if (pastOrders == null)
                return null;
            return ModelFactory.AllOrders.CurrentClosedOrders.Where(currentOrderFilter)
                .Concat(pastOrders.Select(ModelFactory.GetPastOrder))
                .ToList();
        }
    }
}

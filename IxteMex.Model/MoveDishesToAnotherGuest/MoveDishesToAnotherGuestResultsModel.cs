using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;

namespace IxteMex.Model.MoveDishesToAnotherGuest
{
    /// <summary>
    /// What the dish move ended with: the order, the guests it touched, whether their bills are to
    /// be printed, and the last guest that got dishes.
    /// </summary>
    internal sealed class MoveDishesToAnotherGuestResultsModel : IMoveDishesToAnotherGuestResultsModel
    {
        public MoveDishesToAnotherGuestResultsModel(IBaseOrderEntity order, IReadOnlyCollection<Guid> guests, bool billOrders, Guid lastGuestIdWithTransferredItems)
        {
            Order = order ?? throw new ArgumentNullException(nameof(order));
            Guests = guests ?? throw new ArgumentNullException(nameof(guests));
            BillGuests = billOrders;
            LastGuestIdWithTransferredItems = lastGuestIdWithTransferredItems;
        }

        public IBaseOrderEntity Order { get; }
        public IReadOnlyCollection<Guid> Guests { get; }
        public bool BillGuests { get; }
        public Guid LastGuestIdWithTransferredItems { get; }
    }
}

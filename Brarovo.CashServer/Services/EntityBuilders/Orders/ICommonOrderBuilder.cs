/*
 * Extends the base order builder with ICommonOrder, adding an optional owner terminal id, a client
 * card number and an optional client payments limit.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    public interface ICommonOrderBuilder : IBaseOrderBuilder, ICommonOrder {
        Guid? OwnerTerminalId { get; set; }
        string ClientCardNumber { get; set; }
        decimal? ClientPaymentsLimit { get; set; }
    }
}

/*
 * Three contracts for captioned actions that report progress text through a string callback; two
 * also take a cash register, together with either a closed order entity or only a past order's
 * Guid.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Api
{
    public interface IPluginActionButtonWrapper
    {
        void PerformAction(Action<string> changeProgressBarMessage);
        string Caption { get; }
    }

    public interface IPluginActionForClosedOrderWrapper
    {
        string Caption { get; }
        void PerformAction(IBaseOrderEntity closedOrder, ICashRegister cashRegister, Action<string> changeProgressBarMessage);
    }

    public interface IPluginActionForPastOrderWrapper
    {
        string Caption { get; }
        void PerformAction(Guid pastOrderId, ICashRegister cashRegister, Action<string> changeProgressBarMessage);
    }
}

/*
 * Unbinding a cash drawer in two steps, Recalculate then PayOut, each with its own numpad for the
 * selected waiter and session.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;
namespace IxteMex.Common.MVCFramework.ModelInterfaces 
{
    /// <summary>
    /// Three modes, None, Custom and Full, read through the read-only PayOutMode property.
    /// </summary>
    public enum PayOutMode
    {
        None,
        Custom,
        Full
    }

    public enum UnbindCashDrawerStep
    {
        Recalculate,
        PayOut
    }

    public interface IUnbindCashDrawerModel : IDisposable
    {
        ICashDrawerHolder CashDrawerHolder { get; }

        IUser SelectedWaiter { get; }

        string WaiterNames { get; }

        ICafeSession CafeSession { get; }

        IMoneyValueInputModel RecalculateNumpadState { get; }

        IMoneyValueInputModel PayOutNumpadState { get; }

        PayOutMode PayOutMode { get; }

        UnbindCashDrawerStep CurrentStep { get; set; }
    }
}

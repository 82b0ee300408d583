using System;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.UI
{
    /// <summary>
    /// A plug-in button on the closed order view, run for the order shown.
    /// </summary>
    [Serializable]
    public sealed class ButtonOnClosedOrderView
    {
        public string Caption { get; set; }

        public Action<IOrder, ICashRegisterInfo, IViewManager> PerformAction { get; set; }
    }
}

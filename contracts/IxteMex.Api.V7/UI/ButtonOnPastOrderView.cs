using System;
using IxteMex.Api.Data.Device;

namespace IxteMex.Api.UI
{
    /// <summary>
    /// A plug-in button on the past order view, run for the id of the order shown.
    /// </summary>
    [Serializable]
    public sealed class ButtonOnPastOrderView
    {
        public string Caption { get; set; }

        public Action<Guid, ICashRegisterInfo, IViewManager> PerformAction { get; set; }
    }
}

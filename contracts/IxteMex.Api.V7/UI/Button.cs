using System;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.UI
{
    /// <summary>
    /// A plug-in button in the plug-ins menu: its caption and the action run when it is pressed.
    /// </summary>
    [Serializable]
    public sealed class Button
    {
        public string Caption { get; set; }

        public Action<IViewManager, IReceiptPrinter> PerformAction { get; set; }
    }
}

using System;

namespace IxteMex.Api.V5.UI
{
    /// <summary>
    /// A plug-in button: its caption and the action run when it is pressed.
    /// </summary>
    [Serializable]
    public sealed class Button
    {
        public string Caption { get; set; }

        public Action<IViewManager, IReceiptPrinter, IProgressBar> PerformAction { get; set; }
    }
}

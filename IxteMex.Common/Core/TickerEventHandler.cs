namespace IxteMex.Common.Core
{
    /// <summary>
    /// Handler of the ticker's elapsed events.
    /// </summary>
    public delegate void TickerEventHandler(object sender, TickerEventArgs e);
}

namespace IxteMex.Api.Data.Print
{
    /// <summary>
    /// PrinterSelectionMode as plug-in API V6 names it.
    /// </summary>
    public enum PrinterSelectionMode
    {
        Foreign,
        ShowDialog
    }
}

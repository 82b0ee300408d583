namespace Brarovo.CashServer.Agent.Print
{
    /// <summary>
    /// Supplies the printer width used when laying out receipt markup.
    /// </summary>
    public interface IFontWidthProviderBase
    {
        /// <summary>
        /// Получить ширину принтера.
        /// </summary>
        int GetDefaultWidth();
    }
}

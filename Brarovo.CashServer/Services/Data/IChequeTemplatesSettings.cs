namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Список шаблонов чеков, используемых для печати на кассе.
    /// </summary>
    public interface IChequeTemplatesSettings
    {
        /// <summary>
        /// Набор XSLT-шаблонов.
        /// </summary>
        IXsltTemplates XsltTemplates { get; }

        /// <summary>
        /// Набор Razor-шаблонов.
        /// </summary>
        IRazorTemplates RazorTemplates { get; }
    }
}

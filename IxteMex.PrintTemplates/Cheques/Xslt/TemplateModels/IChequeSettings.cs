using System;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Header and footer texts, user, group and currency every XSLT cheque shows.</summary>
    public interface IChequeSettings
    {
        string ChequeHeader { get; }
        string ChequeFooter { get; }
        string UserName { get; }
        string GroupName { get; }
        string CurrencyName { get; }
        string ShortCurrencyName { get; }
        DateTime Now { get; }
        string EnterpriseName { get; }
    }
}

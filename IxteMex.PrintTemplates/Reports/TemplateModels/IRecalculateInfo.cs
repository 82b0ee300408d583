using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Cash recount made in a cafe session.</summary>
    public interface IRecalculateInfo
    {
        decimal RealCashRest { get; }
        decimal PriorCashRest { get; }
        decimal FinalCashRest { get; }
        decimal Difference { get; }
        DateTime Date { get; }
        IUser User { get; }
        IEnumerable<IAuthData> Auths { get; }
    }
}

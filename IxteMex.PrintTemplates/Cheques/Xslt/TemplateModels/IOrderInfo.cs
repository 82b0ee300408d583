using System;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Order info as XSLT cheque templates see it.</summary>
    public interface IOrderInfo
    {
        int Number { get; }
        int TableNumber { get; }
        string SectionName { get; }
        int GuestsCount { get; }
        string WaiterName { get; }
        DateTime OrderOpenTime { get; }
    }
}

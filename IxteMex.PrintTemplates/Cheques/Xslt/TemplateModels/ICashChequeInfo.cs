using System;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Cash cheque info as XSLT cheque templates see it.</summary>
    public interface ICashChequeInfo
    {
        bool IsForReport { get; }
        int CafeSessionNumber { get; }
        DateTime CafeSessionOpenTime { get; }
        int CashRegisterNumber { get; }
        string CashierName { get; }
        DateTime OperationTime { get; }
    }
}

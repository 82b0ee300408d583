using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Debt of one waiter.</summary>
    public interface IWaiterDebtItem
    {
        IUser User { get; }
        decimal Debt { get; }
    }
}

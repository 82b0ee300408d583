/*
 * Defines the state for substituting an employee: who is replaced, the card, the authorizing user
 * and a comment. It also holds step navigation flags and a ResetModel call.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface ISubstitutionCardModel
    {
        IUser EmployeeToSubstitute { get; set; }
        string SubstitutionCard { get; set; }
        IUser SubstitutionAuthUser { get; set; }
        string SubstitutionComment { get; set; }
        bool IsNextStepAvailable { get; set; }
        bool IsPreviousStepAvailable { get; set; }
        void ResetModel();
    }
}

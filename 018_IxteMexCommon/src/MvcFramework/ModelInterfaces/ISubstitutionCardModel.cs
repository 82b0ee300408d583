/*
 * Wizard state for substituting an employee: who is replaced, the card, the authorizing user, a
 * comment, and next/previous step flags, plus a ResetModel method.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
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

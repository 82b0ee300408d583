/*
 * Holds the values of a substitution card form as dependency properties: a card string, the
 * employee to substitute, a comment, the user who authorizes it, and two flags for moving between
 * steps. Each property reads and writes its backing value through the base class's GetValue and
 * SetValue. ResetModel puts all of them back to the starting state.
 */
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Security.TwoVersionPasswords;
using IxteMex.Common.Lib;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    public sealed class SubstitutionCardModel : ModelBase<SubstitutionCardModel>, ISubstitutionCardModel
    {
        #region Routing data members

        /// <summary>
        /// Each registration ties a field to its accessor through an expression, so every getter
        /// and setter below must use its matching field; SubstitutionAuthProperty backs
        /// SubstitutionAuthUser even though the names differ.
        /// </summary>
        public static readonly DependencyProperty EmployeeToSubstituteProperty = Register<IUser>(m => m.EmployeeToSubstitute);

        public static readonly DependencyProperty SubstitutionCommentProperty = Register<string>(m => m.SubstitutionComment);

        public static readonly DependencyProperty SubstitutionAuthProperty = Register<IUser>(m => m.SubstitutionAuthUser);

        public static readonly DependencyProperty IsNextStepAvailableProperty = Register<bool>(m => m.IsNextStepAvailable);

        public static readonly DependencyProperty IsPreviousStepAvailableProperty = Register<bool>(m => m.IsPreviousStepAvailable);

        public static readonly DependencyProperty SubstitutionCardProperty = Register<string>(m => m.SubstitutionCard);

        #endregion

        public string SubstitutionCard
        {
            get { return GetValue<string>(SubstitutionCardProperty); }
            set { SetValue(SubstitutionCardProperty, value); }
        }

        public IUser EmployeeToSubstitute
        {
            get { return GetValue<IUser>(EmployeeToSubstituteProperty); }
            set { SetValue(EmployeeToSubstituteProperty, value); }
        }

        public string SubstitutionComment
        {
            get { return GetValue<string>(SubstitutionCommentProperty); }
            set { SetValue(SubstitutionCommentProperty, value); }
        }

        public IUser SubstitutionAuthUser
        {
            get { return GetValue<IUser>(SubstitutionAuthProperty); }
            set { SetValue(SubstitutionAuthProperty, value); }
        }

        public bool IsNextStepAvailable
        {
            get { return GetValue<bool>(IsNextStepAvailableProperty); }
            set { SetValue(IsNextStepAvailableProperty, value); }
        }
        public bool IsPreviousStepAvailable
        {
            get { return GetValue<bool>(IsPreviousStepAvailableProperty); }
            set { SetValue(IsPreviousStepAvailableProperty, value); }
        }

        /// <summary>
        /// Clears the card, employee, comment and authorizing user to null, and sets the step flags
        /// to their starting pair: going back is allowed and going forward is not. Forward movement
        /// stays off until some caller sets IsNextStepAvailable to true again.
        /// </summary>
        public void ResetModel()
        {
            SubstitutionCard = null;
            EmployeeToSubstitute = null;
            SubstitutionComment = null;
            SubstitutionAuthUser = null;
            IsPreviousStepAvailable = true;
            IsNextStepAvailable = false;
        }
    }
}

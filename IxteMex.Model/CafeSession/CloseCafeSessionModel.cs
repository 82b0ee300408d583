/*
 * Pairs the close-session wizard state with session info for one close screen; both are set at
 * construction and can only be read from outside.
 */
using System;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Model.CafeSession
{
    internal sealed class CloseCafeSessionModel : DisposableModelBase<CloseCafeSessionModel>, ICloseCafeSessionModel
    {
        public CloseCafeSessionModel(ICloseCafeSessionWizardModel closeCafeSessionWizardModel, ICafeSessionInfoModel cafeSessionInfoModel)
        {
            // Only the wizard model is checked; a null info model is stored as it is.
            if (closeCafeSessionWizardModel == null)
                throw new ArgumentNullException(nameof(closeCafeSessionWizardModel));

            CloseCafeSessionWizardModel = closeCafeSessionWizardModel;
            CafeSessionInfoModel = cafeSessionInfoModel;
        }

        public ICafeSessionInfoModel CafeSessionInfoModel { get; private set; }

        public ICloseCafeSessionWizardModel CloseCafeSessionWizardModel { get; private set; }
    }
}

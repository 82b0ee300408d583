using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    /// <summary>
    /// The folder that gathers the free products when more than one can be chosen.
    /// </summary>
    internal sealed class FreeProductGroupModel : LoyaltyActionGroupModel, IFreeProductsGroupModel
    {
        public FreeProductGroupModel(ILoyaltyActionGroupModel parent) : base(Guid.NewGuid(), parent)
        {
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));

            Name = BrarovoCard5LocalResources.FreeProductGroupName;
            MiddleText = Name;
        }
    }
}

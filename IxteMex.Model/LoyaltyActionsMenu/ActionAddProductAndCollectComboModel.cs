/*
 * Loyalty-menu action node holding a combo specification, a program id and an available combo.
 * Only the available combo can change after construction, through Update.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    internal sealed class ActionAddProductAndCollectComboModel : BaseComboActionModel, IActionAddProductAndCollectComboModel
    {
        public ActionAddProductAndCollectComboModel(ComboSpecification comboSpecification, AvailableCombo availableCombo, Guid programId, ILoyaltyActionGroupModel parent)
            : base(parent)
        {
            ComboSpecification = comboSpecification;
            AvailableCombo = availableCombo;
            ProgramId = programId;
        }

        /// <summary>
        /// Only this class can set it, so Update is the one way to replace it once the node exists.
        /// </summary>
        public AvailableCombo AvailableCombo { get; private set; }

        public void Update(AvailableCombo newAvailableCombo)
        {
            AvailableCombo = newAvailableCombo;
        }
    }
}

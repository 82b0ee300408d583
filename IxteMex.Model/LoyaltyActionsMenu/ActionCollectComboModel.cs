/*
 * Loyalty-menu action node for collecting a combo. The constructor rejects a null specification or
 * available combo, then stores them with the program id. The specification and program id go into
 * the base properties, and the available combo into its own property, which Update can replace
 * later.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    internal sealed class ActionCollectComboModel : BaseComboActionModel, IActionCollectComboModel
    {
        public ActionCollectComboModel(ComboSpecification specification, AvailableCombo availableCombo, Guid programId, ILoyaltyActionGroupModel parent)
            : base(parent)
        {
            if (specification == null)
                throw new ArgumentNullException(nameof(specification));

            if (availableCombo == null)
                throw new ArgumentNullException(nameof(availableCombo));

            ComboSpecification = specification;
            AvailableCombo = availableCombo;
            ProgramId = programId;
        }

        public AvailableCombo AvailableCombo { get; private set; }

        /// <summary>
        /// Unlike the constructor, this has no null check, so a null argument is stored and later
        /// reads of AvailableCombo return null.
        /// </summary>
        public void Update(AvailableCombo newAvailableCombo)
        {
            AvailableCombo = newAvailableCombo;
        }
    }
}

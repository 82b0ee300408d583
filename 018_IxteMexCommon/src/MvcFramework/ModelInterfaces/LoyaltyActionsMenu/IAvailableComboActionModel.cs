/*
 * Describes a combo-adding node in the loyalty tree that carries an AvailableCombo and can be
 * refreshed with a new one.
 */
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu
{
    public interface IAvailableComboActionModel : IBaseAddComboActionModel
    {
        AvailableCombo AvailableCombo { get; }

        void Update(AvailableCombo availableCombo);
    }
}

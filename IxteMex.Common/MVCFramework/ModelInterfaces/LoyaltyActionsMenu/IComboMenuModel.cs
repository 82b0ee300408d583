/*
 * A disposable dynamic-region menu that exposes combo tree nodes through a
 * ReadOnlyFilterCollection and receives data through Update with a LoyaltyResult.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.DynamicRegion;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu
{
    public interface IComboMenuModel : IBaseDynamicRegionMenuModel, IDisposable
    {
        bool IsEmpty { get; }

        ReadOnlyFilterCollection<ILoyaltyActionTreeNodeModel> Combos { get; }

        void Update(LoyaltyResult program);

        /// <summary>
        /// DrillUp and DrillDown move navigation between tree levels, taking the target group when
        /// going down.
        /// </summary>
        void DrillUp();

        void DrillDown(ILoyaltyActionGroupModel group);
    }
}

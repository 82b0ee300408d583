/*
 * A disposable dynamic-region menu that exposes loyalty action tree nodes through a
 * ReadOnlyFilterCollection and receives data through Update with a LoyaltyResult.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.DynamicRegion;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu
{
    public interface ILoyaltyActionsMenuModel : IBaseDynamicRegionMenuModel, IDisposable
    {
        bool IsEmpty { get; }

        ReadOnlyFilterCollection<ILoyaltyActionTreeNodeModel> LoyaltyActions { get; }

        void Update(LoyaltyResult program);

        /// <summary>
        /// DrillUp and DrillDown move between tree levels, and DrillDown takes the group to open.
        /// </summary>
        void DrillUp();

        void DrillDown(ILoyaltyActionGroupModel group);
    }
}

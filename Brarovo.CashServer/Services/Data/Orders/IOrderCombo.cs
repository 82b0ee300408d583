using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Misc;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///An abstract manual combo program applied to certain order items
    ///</summary>
    public interface IOrderCombo: IEntity
    {
        ///<summary>
        ///Action id that added this combo to order. Stays the same when combo recalculated
        ///</summary>
        Guid SourceActionId { get; }

        ///<summary>
        ///Program ID for this combo
        ///</summary>
        Guid ProgramId { get; }

        ///<summary>
        ///Returns True if this combo has Rms (manual) origin
        ///</summary>
        bool IsRmsCombo { get; }

        ///<summary>
        ///Combo program name
        ///</summary>
        string Name { get; }

        ///<summary>
        ///Applied combos amount
        ///</summary>
        int Amount { get; }

        ///<summary>
        ///Single combo sum without bonuses
        ///</summary>
        decimal Price { get; }

        ///<summary>
        ///Related guest id
        ///</summary>
        Guid GuestId { get; }

        ///<summary>
        ///Maps group key (id+name pair) to combo group member id
        ///</summary>
        Dictionary<ComboGroupIdAndName, Guid> OrderRootItemsByGroups { get; }        

        ///<summary>
        ///Order's rank in order item tree
        ///</summary>
        int OrderRank { get; }

        ///<summary>
        /// Size of the item of activated combo
        /// </summary>
        IProductSize Size { get; }
    }
}

using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Top-level sale element forming a tree starting from order item related to product group
    ///</summary>
    public interface IRootOrderItem : IEntity
    {
        ///<summary>
        ///Id of guest who ordered this item
        ///</summary>
        Guid GuestId { get; }

        ///<summary>
        ///Item print time
        ///</summary>
        DateTime? PrintTime { get; }

        ///<summary>
        ///Place where item will be cooked
        ///</summary>
        IRestaurantSection CookingPlace { get; }

        /// <summary>
        /// Additional cooking places
        /// </summary>
        IReadOnlyList<IRestaurantSection> AdditionalCookingPlaces { get; }

        ///<summary>
        ///Cooking place type
        ///</summary>
        ICookingPlaceType CookingPlaceType { get; }

        ///<summary>
        ///Waiter who ordered item
        ///</summary>
        IUser Waiter { get; }

        ///<summary>
        ///Order dessert/cold/hot order position
        ///</summary>
        int OrderRank { get; }

        /// <summary>
        /// Determines how the item should be removed.
        /// </summary>
        IOrderDeletionMethod DeletionMethod { get; }
    }
}

/*
 * Holds one kitchen order item, rejecting null when constructed, and exposes that item's Kitchen
 * section as the cooking place.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Views.Cheques {
    internal sealed class CookingCompleteStickerData {
        internal IKitchenOrderItem Item { get; }

        internal IRestaurantSection CookingPlace {
            // Read from Item on each access rather than stored; the null check in the constructor
            // keeps this from dereferencing null.
            get { return Item.Kitchen; }
        }
        
        internal CookingCompleteStickerData( IKitchenOrderItem item ) {
            if( item == null ) {
                throw new ArgumentNullException( "item" );
            }
            Item = item;
        }
    }
}

/*
 * Extends the sale-item record with a nullable delivery id. The long constructor hands all sale
 * fields to SaleItem and keeps only deliveryId, and the other two constructors leave deliveryId
 * null until DeliveryId is assigned.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Annotations;

namespace Brarovo.Data {
    /// <summary>
    /// Реквизиты продаж услуг доставки.
    /// </summary>
    [DataClass("DeliverySaleItem")]
    public class DeliverySaleItem : SaleItem {

        /// <summary>
        /// Номер доставки.
        /// </summary>
        private Guid? deliveryId;
    
        /// <summary>
        /// Creates an empty item, so deliveryId and all inherited fields start unset.
        /// </summary>
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public DeliverySaleItem() { }
        
        public DeliverySaleItem(
    			Guid id,
    			Guid? orderId,
                int orderNum,
                Brarovo.Data.Product dishInfo,
                decimal? dishPrice,
                decimal? dishAmount,
                decimal? dishSum,
                decimal? dishDiscountSum,
                Brarovo.Data.Store store,
                Guid? deliveryId
		) : base(id, orderId, orderNum, dishInfo, 
    			dishPrice, 
    			dishAmount, 
    			dishSum, 
    			dishDiscountSum, 
    			store 
		) {
            // Null is accepted and stored as is, leaving the item without a delivery reference.
            this.deliveryId = deliveryId;
        }
        
        /// <summary>
        /// Passes only the id to SaleItem; DeliveryId remains null until its setter runs.
        /// </summary>
        public DeliverySaleItem(Guid id) : base(id) {
    	}
    
        /// <summary>
        /// Номер доставки.
        /// </summary>
        public Guid? DeliveryId {
        	get { return deliveryId; }
        	set { deliveryId = value; }
        }
    }
}

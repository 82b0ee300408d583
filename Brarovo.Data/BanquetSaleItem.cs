/*
 * Extends the sale-item record with a nullable reservation id. The full constructor passes every
 * sale field to SaleItem unchanged and stores only reserveId itself, while the id-only and
 * parameterless constructors leave reserveId null until ReserveId is set.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Annotations;

namespace Brarovo.Data {
    /// <summary>
    /// Реквизиты продаж услуг банкетов.
    /// </summary>
    [DataClass("BanquetSaleItem")]
    public class BanquetSaleItem : SaleItem {

        /// <summary>
        /// Номер резервирования.
        /// </summary>
        private Guid? reserveId;
    
        /// <summary>
        /// Leaves every field at its default, so reserveId starts as null.
        /// </summary>
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public BanquetSaleItem() { }
        
        public BanquetSaleItem(
    			Guid id,
    			Guid? orderId,
                int orderNum,
                Brarovo.Data.Product dishInfo,
                decimal? dishPrice,
                decimal? dishAmount,
                decimal? dishSum,
                decimal? dishDiscountSum,
                Brarovo.Data.Store store,
                Guid? reserveId 
		) : base(id, orderId, orderNum, dishInfo, 
    			dishPrice, 
    			dishAmount, 
    			dishSum, 
    			dishDiscountSum, 
    			store 
		) {
            // Stored as given; null is accepted and means the sale has no reservation attached.
            this.reserveId = reserveId;
        }
        
        /// <summary>
        /// Sets only the id through the base constructor; every sale field and ReserveId stay unset
        /// until assigned.
        /// </summary>
        public BanquetSaleItem(Guid id) : base(id) {
    	}
    
        /// <summary>
        /// Номер резервирования.
        /// </summary>
        public Guid? ReserveId {
        	get { return reserveId; }
        	set { reserveId = value; }
        }
    }
}

/*
 * A data class that adds nothing to PastOrderGroupSourceInfo and passes the order id and number to
 * its base constructor.
 */
using System;

namespace Brarovo.Data {
    [Brarovo.Framework.Data.DataClassAttribute("PastOrderSourceInfo")]
    public class PastOrderSourceInfo : Brarovo.Data.PastOrderGroupSourceInfo {
        
        protected PastOrderSourceInfo() {
        }
        
        public PastOrderSourceInfo(System.Guid orderId, int orderNum) : 
                base(orderId, orderNum) {
        }
    }
}

using System;

namespace Brarovo.Data
{
    public abstract partial class AbstractIncomingPriceListItem
    {
        protected AbstractIncomingPriceListItem()
        {
        }

        /// <summary>
        /// An item of the price list with id containerId for nativeProduct; cost price zero, not deleted.
        /// </summary>
        protected AbstractIncomingPriceListItem(Guid id, Product nativeProduct, Guid containerId) : base(id)
        {
            this.nativeProduct = nativeProduct;
            this.containerId = containerId;
        }
    }
}

/*
 * Cached entity, created from an id, that carries an optional product id, product size id and
 * group id, a stop list item, a RemoveFromStop flag and a Relative flag. Every member is a plain
 * get/set property with no validation or cross-checking.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("FrontBalanceSetter")]
    public class FrontBalanceSetter : CachedEntity
    {
        private Guid? productId;
        private Guid? productSizeId;
        private StopListItem stopListItem;
        private Boolean removeFromStop;
        private Guid? groupId;

        /// <summary>
        /// This protected constructor does not pass an id to the base class.
        /// </summary>
        protected FrontBalanceSetter()
        {
        }

		/// <summary>
		/// Sets every field except stopListItem and relative, which stay null and false until their
		/// setters are called.
		/// </summary>
		public FrontBalanceSetter(
            Guid id, 
            Guid? productId, 
            Guid? productSizeId, 
            Boolean removeFromStop, 
            Guid? groupId)
            : base(id)
        {
            this.productId = productId;
            this.productSizeId = productSizeId;
            this.removeFromStop = removeFromStop;
            this.groupId = groupId;
        }

        /// <summary>
        /// Sets only the id; the product, size and group ids stay null and RemoveFromStop stays
        /// false.
        /// </summary>
        public FrontBalanceSetter(Guid id) : base(id)
        {
        }

        public Guid? ProductId
        {
            get { return productId; }
            set { productId = value; }
        }

        public Guid? ProductSizeId
        {
            get { return productSizeId; }
            set { productSizeId = value; }
        }

        public StopListItem StopListItem
        {
            get { return stopListItem; }
            set { stopListItem = value; }
        }

        public Boolean RemoveFromStop
        {
            get { return removeFromStop; }
            set { removeFromStop = value; }
        }

        public Guid? GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }

        [HasDefaultValue] 
        private Boolean relative;

        public Boolean Relative
        {
	        get { return relative; }
	        set { relative = value; }
        }
    }
}

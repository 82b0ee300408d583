/*
 * Extends a cheque sale line with data used for printing: an optional product id, a deleted flag,
 * a separate initial amount and a nested collection of choice items of the same type, so items can
 * form a tree.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PrintItemInfo")]
    public class PrintItemInfo : ChequeSale
    {
        #region implementation

        private Guid? productId;
        [HasDefaultValue]
        private bool deleted;
        private decimal? initialAmount;
        private ICollection<PrintItemInfo> choices;

        /// <summary>
        /// Leaves every field declared here at its default: null for the nullable ones and the
        /// collection, false for deleted.
        /// </summary>
        protected PrintItemInfo()
        {
        }

        /// <summary>
        /// The sale values go to the base constructor, and only the initial amount is stored here;
        /// the product id and choices stay null, and deleted stays false.
        /// </summary>
        public PrintItemInfo(string name, decimal? price, decimal? amount, int section, decimal? nds, decimal? discountSum, decimal? increaseSum, decimal? sum, decimal? initialAmount)
            : base(name, price, amount, section, nds, discountSum, increaseSum, sum)
        {
            this.initialAmount = initialAmount;
        }

        public Guid? ProductId
        {
            get => productId;
            set => productId = value;
        }

        public bool Deleted
        {
            get => deleted;
            set => deleted = value;
        }

        public decimal? InitialAmount
        {
            get => initialAmount;
            set => initialAmount = value;
        }

        public ICollection<PrintItemInfo> Choices
        {
            // The collection reference is stored and returned as given, with no copy.
            get => choices;
            set => choices = value;
        }
        #endregion
    }
}

/*
 * Order item for a Weldelix activation that keeps a reference to one WeldelixCard and passes every
 * other argument to WeldelixOrderItem. There are two public constructors: a full one, and an
 * id-only one that leaves the card null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Order item that records which Weldelix card it activates. All other fields come from
    /// WeldelixOrderItem.
    /// </summary>
    [DataClass("WeldelixActivationOrderItem")]
    public class WeldelixActivationOrderItem : WeldelixOrderItem
    {
        private WeldelixCard card;

        protected WeldelixActivationOrderItem()
        { }

        /// <summary>
        /// The sixteen arguments before card go to the base constructor in the same order; only
        /// card is stored here, and it may be null.
        /// </summary>
        public WeldelixActivationOrderItem(Guid id, Product dish, decimal? amount, decimal? fixedPrice,
            OrderDeletionMethod delMethod, RemovalType removalType, OrderItemStatus status, CookingCourse cookingCourse,
            bool delivered, bool printed, DateTime? cookingStartTime, OrderGuest guest, decimal? price,
            PaymentSystem paymentSystem, CardTransaction transaction, Cheque cheque, WeldelixCard card)
            : base(id, dish, amount, fixedPrice, delMethod, removalType, status, cookingCourse, delivered, printed,
                cookingStartTime, guest, price, paymentSystem, transaction, cheque)
        {
            this.card = card;
        }

        public WeldelixActivationOrderItem(Guid id) : base(id)
        { }

        public WeldelixCard Card { get => card; set => card = value; }
    }
}

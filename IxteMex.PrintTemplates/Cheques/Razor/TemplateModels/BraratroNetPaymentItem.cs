/*
 * Builds a read-only template-model copy of a payment item that also carries a discount sum.
 * Convert maps a null source to null and otherwise calls the private copy constructor, which hands
 * the shared CopyContext to the base class, registers the source with its copy and stores
 * DiscountSum.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    sealed class BraratroNetPaymentItem : PaymentItem, IBraratroNetPaymentItem {
        /// <summary>
        /// Set once from the source; later changes to the source are not seen here.
        /// </summary>
        private readonly decimal discountSum;

        /// <summary>
        /// Leaves discountSum at zero.
        /// </summary>
        [UsedImplicitly]
        private BraratroNetPaymentItem() {}

        private BraratroNetPaymentItem(
            [NotNull] CopyContext context,
            [NotNull] IBraratroNetPaymentItem src)
            : base(context, src) {
            System.Diagnostics.Debug.Assert(context != null);
            System.Diagnostics.Debug.Assert(src != null);
            // Runs after the base constructor and before the discount is copied.
            context.Register(src, this);

            this.discountSum = src.DiscountSum;
        }

        /// <summary>Converts <b>BraratroNetPaymentItem</b> to template model.</summary>
        /// <returns><b>BraratroNetPaymentItem</b> model or <b>null</b> if source was <b>null</b>.</returns>
        [CanBeNull, ContractAnnotation("source:null => null; source:notnull => notnull")]
        internal static BraratroNetPaymentItem Convert(
            [NotNull] CopyContext context,
            [CanBeNull] IBraratroNetPaymentItem source) {
            if (source == null) {
                return null;
            }
            return new BraratroNetPaymentItem(context, source);
        }

        public decimal DiscountSum {
            get { return this.discountSum; }
        }

    }
}

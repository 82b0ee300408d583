/*
 * Presents a payment system to print templates and wraps its related products through the shared
 * WrapContext. The replenish product is wrapped again on each read. The activation product list is
 * converted once, on first access, and reused afterwards.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using RF = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    sealed internal class PaymentSystem : RF.IPaymentSystem
    {
        [NotNull]
        private readonly IPaymentSystem paymentSystem;
        [NotNull]
        private readonly WrapContext context;
        /// <summary>
        /// Holds the converted, read-only activation product list, built by the factory set up in
        /// the constructor.
        /// </summary>
        [NotNull]
        private readonly Lazy<IEnumerable<RF.IProduct>> activationProducts;

        internal PaymentSystem([NotNull] IPaymentSystem paymentSystem, [NotNull] WrapContext context)
        {
            if (paymentSystem == null)
                throw new ArgumentNullException(nameof(paymentSystem));
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            this.paymentSystem = paymentSystem;
            this.context = context;

            // With isThreadSafe set to false there is no locking: the list is built on the first
            // read of ActivationProducts, and concurrent first reads are not synchronized.
            // AsReadOnly keeps templates from changing the cached list.
            this.activationProducts = new Lazy<IEnumerable<RF.IProduct>>(() =>
                paymentSystem.ActivationProducts.ConvertAll<RF.IProduct>(context.WrapOrGetWrapped).AsReadOnly(), false);
        }

        public string Name
        {
            get { return paymentSystem.Name; }
        }

        public RF.IProduct ReplenishProduct
        {
            // Goes through the null-safe wrap call on every read; unlike the activation products,
            // nothing is cached here.
            get { return context.NullSafeWrapOrGetWrapped(paymentSystem.ReplenishProduct); }
        }

        public IEnumerable<RF.IProduct> ActivationProducts
        {
            get { return activationProducts.Value; }
        }
    }
}

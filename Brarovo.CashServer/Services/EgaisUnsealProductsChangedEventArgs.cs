/*
 * Event data holding a collection of products taken out of EGAIS control. EgaisProductsUnsealed
 * wraps a given collection as it is. Diff keeps only the products from the new list that are
 * absent from the old one. Both factories reject null with ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services {
    public sealed class EgaisUnsealProductsChangedEventArgs {
        private readonly ICollection<IEgaisUnsealProduct> egaisUnsealProducts;

        private EgaisUnsealProductsChangedEventArgs(ICollection<IEgaisUnsealProduct> egaisUnsealProducts) {
            this.egaisUnsealProducts = egaisUnsealProducts;
        }

        public static EgaisUnsealProductsChangedEventArgs EgaisProductsUnsealed(ICollection<IEgaisUnsealProduct> egaisUnsealProducts) {
            if(egaisUnsealProducts == null) {
                throw new ArgumentNullException(nameof(egaisUnsealProducts));
            }
            // The caller's collection reference is stored directly, with no copy made.
            return new EgaisUnsealProductsChangedEventArgs(egaisUnsealProducts);
        }

        /// <param name="oldUnsealProducts">Список продуктов, которые уже выведены из под контроля ЕГАИС</param>
        /// <param name="newUnsealedProducts">Список всех продуктов, выведенных из под контроля ЕГАИС</param>
        public static EgaisUnsealProductsChangedEventArgs Diff(IEnumerable<IEgaisUnsealProduct> oldUnsealProducts, IEnumerable<IEgaisUnsealProduct> newUnsealedProducts) {
            if(oldUnsealProducts == null) {
                throw new ArgumentNullException(nameof(oldUnsealProducts));
            }
            if(newUnsealedProducts == null) {
                throw new ArgumentNullException(nameof(newUnsealedProducts));
            }
            // Except uses the elements' default equality and also drops duplicates. For example,
            // old {A} and new {A, B, B} give {B}. ToArray captures the result once, so later
            // changes to either input sequence do not alter it.
            return new EgaisUnsealProductsChangedEventArgs(newUnsealedProducts./*что не входит в старый набор*/Except(oldUnsealProducts).ToArray());
        }
    }
}

/*
 * Immutable holder that bundles the restaurant's customer and street lists passed to its
 * constructor.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services {
    /// <summary>
    /// Содержит многие справочники ресторана.
    /// </summary>
    public sealed class CommonEntitiesSet {
        public CommonEntitiesSet(
            IReadOnlyList<ICustomerEntity> customers,
            IReadOnlyList<IStreetEntity> streets
        ) {
            if(customers == null) {
                throw new ArgumentNullException(nameof(customers));
            }
            if(streets == null) {
                throw new ArgumentNullException(nameof(streets));
            }
            // The list references are kept exactly as passed. Empty lists are accepted, but a null
            // for either argument throws ArgumentNullException first.
            Customers = customers;
            Streets = streets;
        }

        /// <summary>
        /// Список клиентов.
        /// </summary>
        public IReadOnlyList<ICustomerEntity> Customers { get; }
        /// <summary>
        /// Список улиц.
        /// </summary>
        public IReadOnlyList<IStreetEntity> Streets { get; }
    }
}

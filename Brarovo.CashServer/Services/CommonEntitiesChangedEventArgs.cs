/*
 * Carries the customer and street lists sent with a change of reference-book records. The
 * constructor rejects null for either list, so both properties are never null, though either list
 * may be empty. The lists are kept by reference, not copied, so readers see whatever the supplied
 * list holds.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Аргументы события изменения записей справочников.
    /// </summary>
    public sealed class CommonEntitiesChangedEventArgs
    {
        private readonly IReadOnlyList<ICustomerEntity> customers;
        private readonly IReadOnlyList<IStreetEntity> streets;

        public CommonEntitiesChangedEventArgs(
            IReadOnlyList<ICustomerEntity> customers,
            IReadOnlyList<IStreetEntity> streets)
        {
            // Each list is checked separately, so the exception names the argument that was
            // missing.
            if (customers == null)
            {
                throw new ArgumentNullException(nameof(customers));
            }
            if (streets == null)
            {
                throw new ArgumentNullException(nameof(streets));
            }

            // Assigned only after both checks pass, so a failed construction leaves no partly set
            // object behind.
            this.customers = customers;
            this.streets = streets;
        }

        /// <summary>
        /// Клиенты.
        /// </summary>
        public IReadOnlyList<ICustomerEntity> Customers => customers;

        /// <summary>
        /// Улицы.
        /// </summary>
        public IReadOnlyList<IStreetEntity> Streets => streets;
    }
}

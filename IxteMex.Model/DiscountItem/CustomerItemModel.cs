/*
 * Wraps a required customer as a discount item whose name is always empty and which is always
 * active; only removability is chosen by the caller.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using System;

namespace IxteMex.Model.DiscountItem
{
    internal sealed class CustomerItemModel : ICustomerItemModel
    {
        public CustomerItemModel(ICustomer customer, bool canBeRemoved)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));

            Customer = customer;
            // Evaluated once, at construction, so OwnerInformation is not recomputed if the
            // customer's data changes later.
            OwnerInformation = customer.NameSurname();
            CanBeRemoved = canBeRemoved;
        }

        public string Name => string.Empty;

        public ICustomer Customer { get; }

        public string OwnerInformation { get; }

        public bool CanBeRemoved { get; }

        public bool IsActive => true;
    }
}

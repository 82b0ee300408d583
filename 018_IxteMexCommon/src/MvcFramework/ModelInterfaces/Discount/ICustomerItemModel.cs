/*
 * A customer discount item that adds the customer and owner information to the shared discount
 * item base.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Discount {
    /// <summary>
    /// Гостевая скидка.
    /// </summary>
    public interface ICustomerItemModel : IDiscountItemModelBase {
        ICustomer Customer { get; }

        string OwnerInformation { get; }
    }
}

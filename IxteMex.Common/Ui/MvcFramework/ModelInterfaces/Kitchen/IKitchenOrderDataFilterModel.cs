/*
 * A filter choice on order data with a settable filter value, checked state and display name.
 */
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenOrderDataFilterModel
    {
        KitchenOrderDataFilter OrderData { get; set; }

        bool IsChecked { get; set; }

        string Name { get; set; }
    }
}

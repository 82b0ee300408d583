using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;

namespace IxteMex.Views.Comparers
{
    public static partial class OrderComparers
    {
        /// <summary>
        /// The client card the closed order is bound to, or null when it has none.
        /// </summary>
        private static IClientCardBindingModel TryGetClientCard(IClosedOrderBaseModel order)
        {
            return order.ClientCardBinding;
        }
    }
}

/*
 * Builds extra payment data for a delivery from the counteragent linked to its customer, and
 * returns null when the customer, its base customer or the linked counteragent is missing.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class DeliveryModelExtensions
    {
        public static DeliveryAdditionalPaymentData GetDeliveryAdditionalPaymentData(this IDeliveryModel deliveryModel)
        {
            var user = deliveryModel.Customer?.BaseCustomer?.LinkedCounteragent;
            if (user == null)
            {
                return null;
            }
            return new DeliveryAdditionalPaymentData(user);
        }
    }
}

/*
 * Returns a customer's city phone codes by following its main address to its street and city. It
 * returns null when the address or street is missing, and throws when the customer is null.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
    public static class CustomerModelExtensions
    {
        /// <summary>
        /// Возвращает телефонные коды для отображения телефона/ов данного клиента.
        /// </summary>
        /// <param name="customer">Клиент.</param>
        /// <returns>Телефонные коды.</returns>
        public static string GetCityPhoneCode(this ICustomerModel customer)
        {
            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }
            // Only the address and street are checked; City is read directly.
            if (customer.MainAddress == null || customer.MainAddress.Street == null)
            {
                return null;
            }
            return customer.MainAddress.Street.City.PhoneCodes;
        }
    }
}

/*
 * Builds display text for customers and picks a customer's main phone, address or email. The
 * detailed search text joins the formatted name with the main phone and main address, each added
 * only when it has non-blank text.
 */
using System;
using System.Linq;
using System.Text;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class CustomerExtensions
    {
        /// <summary>
        /// Produces the name, then ", " plus the localized phone format with the number in
        /// international form, then ", " plus the address text, e.g. name, phone, address, with
        /// either tail dropped when missing or blank.
        /// </summary>
        public static string SearchDetailedInfo(this ICustomer customer)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));
            var result = new StringBuilder();

            result.Append(customer.NameSurname());

            var phone = customer.GetMainPhone();
            if (phone != null && !phone.Number.IsNullOrWhiteSpace())
                    result.Append(", ").AppendFormat(BrdLocalResources.PhoneFormatString, phone.Number.ConvertToInternationalFormat());

            var address = customer.GetMainAddress();
            if (address != null)
            {
                var addressStr = address.StringView();
                if (!addressStr.IsNullOrWhiteSpace())
                    result.AppendFormat(", {0}", addressStr);
            }

            return result.ToString();
        }

        public static string NameSurname(this ICustomer customer)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));
            return NameSurname(customer.Name, customer.Surname);
        }

        /// <summary>
        /// Name is required; a blank or null surname switches to the format that takes the name
        /// alone.
        /// </summary>
        public static string NameSurname(string name, string surname)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            return surname.IsNullOrWhiteSpace()
                ? string.Format(BrdLocalResources.NameWithEmptySurnameFormat, name)
                : string.Format(BrdLocalResources.NameSurnameFormat, name, surname);
        }

        /// <summary>
        /// An entry flagged IsMain wins; otherwise the first phone is used, and an empty list gives
        /// null. The address and email lookups below follow the same rule.
        /// </summary>
        public static Data.Phone GetMainPhone(this ICustomer customer)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));
            return customer.Phones.FirstOrDefault(i => i.IsMain) ?? customer.Phones.FirstOrDefault();
        }

        public static Data.Address GetMainAddress(this ICustomer customer)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));
            return customer.Addresses.FirstOrDefault(i => i.IsMain) ?? customer.Addresses.FirstOrDefault();
        }

        public static Email GetMainEmail(this ICustomer customer)
        {
            if (customer == null)
                throw new ArgumentNullException(nameof(customer));
            return customer.Emails.FirstOrDefault(i => i.IsMain) ?? customer.Emails.FirstOrDefault();
        }
    }
}

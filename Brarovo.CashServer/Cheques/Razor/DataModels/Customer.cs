/*
 * Builds the customer view for templates from an optional service-layer customer and a fallback
 * name. A null customer is allowed. In that case Name comes from the fallback or becomes empty,
 * InBlackList becomes false, the three collections become empty arrays, and the other strings stay
 * null. Phone numbers are put into international format. Phones and emails are wrapped by private
 * classes, and the collections are copied into arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using Brarovo.Data;
using Brarovo.Framework.Common.Phone;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IAddress = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IAddress;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    internal sealed class Customer : ICustomer
    {
        /// <summary>
        /// Both arguments may be null. The fallback name is used only when the customer is missing
        /// or has no name.
        /// </summary>
        internal Customer(Services.Data.ICustomer customer, string customerName = null)
        {
            // Name precedence is: the customer's Name, then customerName, then an empty string.
            // For example, a customer whose Name is null with customerName set gives customerName,
            // and with both null it gives an empty string. Name is therefore never null.
            Name = customer?.Name ?? customerName ?? string.Empty;
            Surname = customer?.Surname;
            Comment = customer?.Comment;
            CardNumber = customer?.CardNumber;
            InBlackList = customer?.InBlackList ?? false;
            BlackListReason = customer?.BlackListReason;
            // The null-coalescing fallback covers only a null customer. A customer whose Phones,
            // Addresses or Emails list is null makes Select throw ArgumentNullException.
            Phones = customer?.Phones.Select(phone => new Phone(phone)).ToArray() ?? Array.Empty<IPhone>(); // Каллекция не может быть null
            Addresses = customer?.Addresses.Select(address => new Address(address)).ToArray() ?? Array.Empty<IAddress>(); // Каллекция не может быть null
            Emails = customer?.Emails.Select(email => new Email(email)).ToArray() ?? Array.Empty<IEmail>(); // Каллекция не может быть null
        }

        public string Name { get; }
        public string Surname { get; }
        public string Comment { get; }
        public string CardNumber { get; }
        [CanBeNull]
        public IxteMex.PrintTemplates.RmsEntityWrappers.IDiscountType CardDiscountType => null; // Бэк не предоставляет этой информации для чеков
        public bool InBlackList { get; }
        public string BlackListReason { get; }
        public IEnumerable<IPhone> Phones { get; }
        public IEnumerable<IAddress> Addresses { get; }
        public IEnumerable<IEmail> Emails { get; }

        private sealed class Phone : IPhone
        {
            /// <summary>
            /// A null element in the customer's phone list fails here, during construction of the
            /// customer.
            /// </summary>
            internal Phone(CashServer.Services.Data.Phone phone)
            {
                if(phone == null)
                    throw new ArgumentNullException(nameof(phone));

                // Phone numbers are stored in international format, so templates never see the raw
                // stored number.
                Number = phone.Number.ConvertToInternationalFormat();
                IsMain = phone.IsMain;
            }

            public string Number { get; }
            public bool IsMain { get; }
        }
        private sealed class Email : IEmail
        {
            /// <summary>
            /// A null element in the email list throws here. Value is copied without any
            /// formatting.
            /// </summary>
            internal Email(CashServer.Services.Data.Email email)
            {
                if(email == null)
                    throw new ArgumentNullException (nameof(email));

                Value = email.Value;
                IsMain = email.IsMain;
            }

            public string Value { get; }
            public bool IsMain { get; }
        }
    }
}

/*
 * Merges a guest record, a discount card, or both into one read-only view holding the name, card
 * number, counteragent details, contact lists, price category name and discount type name. The
 * main constructor needs at least one source. When both are given, the card's values are applied
 * first and the guest's values then overwrite the shared Name and CardNumber. Phones, emails and
 * addresses come only from the guest and are added to lists owned by this object, so those lists
 * stay empty for a card-only instance.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data.Discounts
{
    public sealed class CustomerDiscountCard
    {
        /// <summary>
        /// These lists are created here and never replaced; the getters below return these same
        /// instances, so callers can modify their contents.
        /// </summary>
        private readonly IList<Phone> phones = new List<Phone>();
        private readonly IList<Email> emails = new List<Email>();
        private readonly IList<Address> adresses = new List<Address>();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="customer">Гость</param>
        /// <param name="discountCard">Дисконтная карта</param>
        public CustomerDiscountCard(ICustomerEntity customer, IDiscountCardInfo discountCard)
        {
            // With both sources missing there is nothing to show, so this throws
            // InvalidOperationException rather than ArgumentNullException.
            if (customer == null && discountCard == null)
            {
                throw new InvalidOperationException();
            }
            if (discountCard != null)
            {
                DiscountCard = discountCard;
                Name = discountCard.OwnerName;
                CardNumber = discountCard.Card;
                // The null-conditional reads leave these names null when the card has no price
                // category or no type.
                PriceCategoryName = discountCard.PriceCategory?.Name;
                DiscountTypeName = discountCard.Type?.Name;
            }
            if (customer != null)
            {
                Customer = customer;
                // This overwrites the card owner's name set above, so the guest's name wins even
                // when it is null.
                Name = customer.Name;
                Surname = customer.Surname;
                Comment = customer.Comment;
                // This likewise replaces the card's number: card 1234 paired with a guest whose
                // card number is null ends with CardNumber null.
                CardNumber = customer.CardNumber;
                LinkedCounteragent = customer.LinkedCounteragent;

                // All four counteragent fields stay null when the guest has no counteragent.
                CounteragentName = customer.Counteragent?.Name;
                CounteragentCode = customer.Counteragent?.Code;
                CounteragentAddress = customer.Counteragent?.Address;
                CounteragentAccountingReasonCode = customer.Counteragent?.AccountingReasonCode;

                // Contact lists are filled only from the guest, because the card contributes none.
                phones.AddRange(customer.Phones);
                emails.AddRange(customer.Emails);
                adresses.AddRange(customer.Addresses);
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="discountCard">Дисконтная карта</param>
        public CustomerDiscountCard(IDiscountCardInfo discountCard) : this(null, discountCard)
        {
            if (discountCard == null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }
        }

        /// <summary>
        /// Гость
        /// </summary>
        public ICustomerEntity Customer { get; private set; }

        /// <summary>
        /// Дисконтная карта
        /// </summary>
        public IDiscountCardInfo DiscountCard { get; private set; }

        /// <summary>
        /// Имя
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Фамилия
        /// </summary>
        public string Surname { get; private set; }

        /// <summary>
        /// Комментарий
        /// </summary>
        public string Comment { get; private set; }

        /// <summary>
        /// Номер дисконтной карты
        /// </summary>
        public string CardNumber { get; private set; }

        /// <summary>
        /// Связанный контрагент
        /// </summary>
        public IUser LinkedCounteragent { get; private set; }

        /// <summary>
        /// Телефоны
        /// </summary>
        public IList<Phone> Phones
        {
            // Returns the owned list itself, not a copy.
            get { return phones; }
        }

        /// <summary>
        /// Эл. почта
        /// </summary>
        public IList<Email> Emails
        {
            get { return emails; }
        }

        /// <summary>
        /// Адреса
        /// </summary>
        public IList<Address> Addresses
        {
            get { return adresses; }
        }

        /// <summary>
        /// Название контрагента
        /// </summary>
        public string CounteragentName { get; private set; }

        /// <summary>
        /// Код контрагента
        /// </summary>
        public string CounteragentCode { get; private set; }

        /// <summary>
        /// Адрес контрагента
        /// </summary>
        public string CounteragentAddress { get; private set; }

        /// <summary>
        /// Код системы налогообложения контрагента
        /// </summary>
        public string CounteragentAccountingReasonCode { get; private set; }
        
        /// <summary>
        /// Название ценовой группы гостя
        /// </summary>
        public string PriceCategoryName { get; private set; }

        /// <summary>
        /// Название типа скидки
        /// </summary>
        public string DiscountTypeName { get; private set; }
    }
}

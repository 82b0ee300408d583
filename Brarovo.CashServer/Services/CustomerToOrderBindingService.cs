/*
 * Binds customers to an order builder by editing its CustomerIds set, and mirrors the change on
 * the IBraratroCard51Service when that service is available. Adding a customer checks them in on
 * the card service by card number, then by phone. If that finds nothing, the customer is
 * registered and check-in is retried once. Removing one or all customers clears the order's whole
 * card authorization. The discount-card variants only edit CustomerIds. A separate lookup turns a
 * card-service guest into an RMS customer, reusing an existing one matched by phone. Every async
 * public method except CheckinOrRegisterCustomerInBraratroCard51ByRmsCustomer refuses to run on
 * the dispatcher's UI thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Phones;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using Brarovo.Framework.Data;
using Brarovo.Framework.Localization;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис привязки гостя из RMS к заказу
    /// </summary>
    [SuppressMessage("ReSharper", "SuspiciousThisUsage")]
    internal sealed class CustomerToOrderBindingService : ServiceBase, ICustomerToOrderBindingService
    {
        /// <summary>
        /// These dependencies are set once by the constructor. The card service does the remote
        /// lookups, searchService finds customers by phone, dataFactory builds new customers, and
        /// mainThreadDispatcher tells whether the caller is on the UI thread.
        /// </summary>
        private IBraratroCard51Service iikoCard51Service;
        private ISearchService searchService;
        private IDataFactory dataFactory;
        private IMainThreadDispatcher mainThreadDispatcher;

        /// <inheritdoc />
        public CustomerToOrderBindingService(IBraratroCard51Service iikoCard51Service, ISearchService searchService,
            IDataFactory dataFactory, IMainThreadDispatcher mainThreadDispatcher, IServiceProvider serviceProvider)
            : base(serviceProvider, null)
        {
            this.iikoCard51Service = iikoCard51Service;
            this.searchService = searchService;
            this.dataFactory = dataFactory;
            this.mainThreadDispatcher = mainThreadDispatcher;
        }

        /// <summary>
        /// Привязать гостя к заказу.
        /// </summary>
        /// <param name="orderBuilder">Заказ, к которому привязывается гость.</param>
        /// <param name="customer">Гость, который привязывается к заказу.</param>
        /// <param name="phoneNumberVerified">
        /// Был ли номер телефона верифицирован?. <see cref="AuthorizationData.PhoneNumberVerified"/>
        /// </param>
        /// <returns>true, если операция привязывания увенчалась успехом, иначе false.</returns>
        public async Task<bool> AddCustomerToOrder(IBaseOrderBuilder orderBuilder, ICustomer customer,
            bool phoneNumberVerified = false)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }

            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            // This runs before any change to the order, so a call from the UI thread throws
            // InvalidOperationException and leaves the order untouched.
            CheckCanExecuteInCurrentThread();

            // A duplicate id returns false without logging or contacting the card service, so
            // binding the same customer twice changes nothing.
            if (orderBuilder.CustomerIds.Contains(customer.Id))
            {
                return false;
            }

            orderBuilder.CustomerIds.Add(customer.Id);
            Log.Debug($"Guest '{customer.Id}' has been linked into order №{orderBuilder.Number}({orderBuilder.Id}).");

            // The id stays in CustomerIds and true is returned whatever the check-in yields; its
            // bool result is discarded, and only a thrown exception reaches the caller.
            if (iikoCard51Service.IsAvailable)
            {
                await CheckinOrRegisterCustomerInBraratroCard51ByRmsCustomer(orderBuilder, customer, phoneNumberVerified);
            }

            return true;
        }

        /// <summary>
        /// Привязать гостя к заказу в контексте привязки дисконтной карты.
        /// </summary>
        /// <param name="orderBuilder">Заказ, к которому привязывается гость.</param>
        /// <param name="customerId">Гость, который привязывается к заказу.</param>
        /// <returns>true, если операция привязывания увенчалась успехом, иначе false.</returns>
        public bool AddCustomerToOrderInDiscountCardContext(IBaseOrderBuilder orderBuilder, Guid customerId)
        {
            // Unlike AddCustomerToOrder, this neither checks the thread nor touches the card
            // service; it only edits CustomerIds.
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }

            if (orderBuilder.CustomerIds.Contains(customerId))
            {
                return false;
            }

            orderBuilder.CustomerIds.Add(customerId);
            Log.Debug($"Guest '{customerId}' has been linked into order №{orderBuilder.Number}({orderBuilder.Id}).");

            return true;
        }

        /// <summary>
        /// Отвязать гостя от заказа.
        /// </summary>
        /// <param name="orderBuilder">Заказ, от которого отвязывается гость.</param>
        /// <param name="customer">Гость, который отвязывается от заказа.</param>
        /// <returns>true, если операция отвязывания увенчалась успехом, иначе false.</returns>
        public async Task<bool> RemoveCustomerFromOrder(IBaseOrderBuilder orderBuilder, ICustomer customer)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }

            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            CheckCanExecuteInCurrentThread();

            // Removing an id that is not bound returns false and leaves the card-service
            // authorization in place.
            if (!orderBuilder.CustomerIds.Contains(customer.Id))
            {
                return false;
            }

            orderBuilder.CustomerIds.Remove(customer.Id);
            Log.Debug($"Guest '{customer.Id}' has been unlinked " +
                      $"from order №{orderBuilder.Number}({orderBuilder.Id}).");

            // UnbindGuestFromOrder clears the authorization for the whole order, not just for this
            // customer. Removing one of several bound customers therefore still unbinds the card
            // data from the order.
            if (iikoCard51Service.IsAvailable)
            {
                await UnbindGuestFromOrder(orderBuilder);
            }

            return true;
        }

        /// <summary>
        /// Отвязать всех гостей от заказа.
        /// </summary>
        /// <param name="orderBuilder">Заказ, от которого отвязываются гости.</param>
        /// <returns>true, если все гости были отвязаны, иначе false.</returns>
        public async Task<bool> RemoveAllCustomersFromOrder(IBaseOrderBuilder orderBuilder)
        {
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }

            CheckCanExecuteInCurrentThread();

            // An order with no customers returns false and skips the card-service unbind.
            if (orderBuilder.CustomerIds.IsEmpty())
            {
                return false;
            }

            // The message is logged before Clear so it still lists the ids; with ids A and B it
            // reads 'A', 'B'.
            Log.Debug(
                $"Guests: '{orderBuilder.CustomerIds.Select(id => id.ToString()).Join("', '")}' have been unlinked " +
                $"from order №{orderBuilder.Number}({orderBuilder.Id}).");

            orderBuilder.CustomerIds.Clear();

            if (iikoCard51Service.IsAvailable)
            {
                await UnbindGuestFromOrder(orderBuilder);
            }

            return true;
        }

        /// <summary>
        /// Отвязать гостя от заказа в контексте отвязки дисконтной карты.
        /// </summary>
        /// <param name="orderBuilder">Заказ, от которого отвязывается гость.</param>
        /// <param name="customerId">Гость, который отвязывается от заказа.</param>
        /// <returns>true, если операция отвязывания увенчалась успехом, иначе false.</returns>
        public bool RemoveCustomerFromOrderInDiscountCardContext(IBaseOrderBuilder orderBuilder, Guid customerId)
        {
            // Like the add variant, this skips both the thread check and the card service.
            if (orderBuilder == null)
            {
                throw new ArgumentNullException(nameof(orderBuilder));
            }

            if (!orderBuilder.CustomerIds.Contains(customerId))
            {
                return false;
            }

            orderBuilder.CustomerIds.Remove(customerId);
            Log.Debug($"Guest '{customerId}' has been unlinked " +
                      $"from order №{orderBuilder.Number}({orderBuilder.Id}).");

            return true;
        }

        /// <summary>
        /// Looks up the guest on the card service and maps them to an RMS customer. It returns null
        /// when the lookup, its UserData or the name is missing. Otherwise it returns an existing
        /// customer matched by normalized phone, or a new customer with a fresh Guid.
        /// </summary>
        public async Task<ICustomerEntity> TryFindOrCreateNewCustomerInRmsByBraratroCard51Customer(
            AuthorizationData authData)
        {
            if (authData == null)
            {
                throw new ArgumentNullException(nameof(authData));
            }

            CheckCanExecuteInCurrentThread();

            var iikoCard51FindCustomerResult = await iikoCard51Service.TryFindGuest(authData);
            if (iikoCard51FindCustomerResult == null)
            {
                return null;
            }

            var userData = iikoCard51FindCustomerResult.UserData;
            if (userData == null)
            {
                return null;
            }

            if (userData.Name.IsNullOrWhiteSpace())
            {
                Log.WarnFormat(
                    $"Can not create new customer in {"iiko"} by " +
                    $"{"iikoCard (old)"} customer. Name must be not null. UserData = {userData}.");
                return null;
            }

            // The phone is normalized for the current Localizer culture. A blank input, or a null
            // or blank result, skips the phone search below and leaves a new customer without
            // phones.
            string phone = userData.Phone.IsNullOrWhiteSpace()
                ? null
                : Brarovo.Framework.Common.Phone.PhoneUtils.TryNormalize(userData.Phone,
                    Localizer.Culture.Name);
            if (!phone.IsNullOrWhiteSpace())
            {
                // When several customers share the number, only the first one the search returns
                // is used.
                var existingCustomer = searchService.SearchCustomersByPhone(phone).FirstOrDefault();
                if (existingCustomer != null)
                {
                    // The existing customer is rebuilt only when the search was by card number
                    // alone, or by phone together with card number. A phone-only search returns
                    // them unchanged, without the looked-up card number.
                    if (authData.SearchScope.In(SearchScope.CardNumber, SearchScope.Phone | SearchScope.CardNumber))
                    {
                        var customerWithPhone = existingCustomer.CreateBuilder();
                        var mainPhone = customerWithPhone.GetMainPhone();
                        if (mainPhone != null && mainPhone.Number != phone)
                        {
                            // для клиента в backOffice нет возможности установить 2 телефона актуальными,
                            // поэтому при необходимости создадим дейcтвительный телефон
                            // и комментарий с официального т.к. официальный может и не существовать
                            var phones = customerWithPhone.Phones.Select(
                                    p => new Phone(p.Number, p.Number == phone, p.Comment))
                                .ToList();
                            customerWithPhone.SetPhones(phones);
                        }

                        // The looked-up card number overwrites the stored one even when it is null
                        // or empty. The new-customer path below sets it only when it is non-empty.
                        customerWithPhone.CardNumber = iikoCard51FindCustomerResult.CardNumber;
                        return customerWithPhone.ToCustomer();
                    }

                    return existingCustomer;
                }
            }

            // A new customer gets a random Guid plus the name, surname, gender and birth date from
            // the lookup.
            var customerBuilder = dataFactory.CreateCustomer(Guid.NewGuid());

            customerBuilder.Name = userData.Name;
            customerBuilder.Surname = userData.LastName;
            customerBuilder.Gender = userData.Gender;
            customerBuilder.BirthDate = userData.Birthday;
            customerBuilder.SetPhones(phone.IsNullOrWhiteSpace()
                ? Array.Empty<Phone>()
                : new[] { new Phone(phone, true) });

            if (!string.IsNullOrEmpty(iikoCard51FindCustomerResult.CardNumber))
            {
                customerBuilder.CardNumber = iikoCard51FindCustomerResult.CardNumber;
            }

            // The customer is returned only when it has a non-blank card number or at least one
            // phone; with neither, a warning is logged and null is returned.
            if (!customerBuilder.CardNumber.IsNullOrWhiteSpace() || customerBuilder.Phones.Count > 0)
            {
                return customerBuilder.ToCustomer();
            }

            Log.Warn("Can not create new customer in iiko by iikoCard (old) customer." +
                     $"CardNumber or Phone must be not empty. UserData = {userData}");
            return null;
        }

        /// <summary>
        /// Привязать входы в Iiko Card 5.1
        /// </summary>
        /// <param name="order">Заказ</param>
        /// <param name="customer">Клиент</param>
        /// <param name="phoneNumberVerified">
        /// Был ли номер телефона верифицирован?. <see cref="AuthorizationData.PhoneNumberVerified"/>
        /// </param>
        /// <returns>
        /// True - если удалось привязать существующего пользователя
        /// False - если не привязно
        /// </returns>
        public async Task<bool> CheckinOrRegisterCustomerInBraratroCard51ByRmsCustomer(IBaseOrderBuilder order,
            ICustomer customer, bool phoneNumberVerified = false)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            // Unlike the other async entry points, this one runs no thread check itself;
            // AddCustomerToOrder does that before calling in.
            if (!iikoCard51Service.IsAvailable)
            {
                return false;
            }

            var customerMainPhone = customer.GetMainPhone();
            var customerPhoneNumber = customerMainPhone?.Number;
            // Check-in needs at least one key: a non-blank card number or a main phone.
            if (customer.CardNumber.IsNullOrWhiteSpace() && customerMainPhone == null)
            {
                Log.Warn($"Can not checkin or register customer in {"iikoCard"}. " +
                         $"Customer must contain phone or card number " +
                         $"(OrderId={order.Id}, CustomerId={customer.Id}).");
                return false;
            }

            // The first attempt tries the card number, then the phone. A non-null UserData means
            // the guest is known and the order's AuthorizationData has already been set.
            if (await CheckinInIikoCard51AndSetAuthData(order, customerPhoneNumber, customer.CardNumber,
                    phoneNumberVerified) != null)
            {
                return true;
            }

            // Registration blocks until it is done, then check-in is retried once with the same
            // keys. A second miss logs a warning and returns false without setting any
            // authorization data.
            RegisterCustomerInIikoCard51(customer);

            if (await CheckinInIikoCard51AndSetAuthData(order, customerPhoneNumber, customer.CardNumber,
                    phoneNumberVerified) != null)
            {
                return true;
            }

            Log.Warn($"Can not checkin order (Id={order.Id}, Number={order.Number}) " +
                     $"in {"iikoCard"} after customer registraion.");

            return false;
        }

        /// <summary>
        /// Отвязать гостей от заказа.
        /// </summary>
        public async Task UnbindGuestFromOrder(IBaseOrderBuilder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            CheckCanExecuteInCurrentThread();

            if (!iikoCard51Service.IsAvailable)
            {
                return;
            }

            // With no AuthorizationData, nothing is recorded as bound, so the remote call is
            // skipped.
            if (order.BraratroCard51Info.AuthorizationData == null)
            {
                return;
            }

            try
            {
                await iikoCard51Service.UnbindGuestFromOrder(order);
            }
            catch (BraratroCard51Exception)
            {
                Log.WarnFormat($"Can not unbind guest from order (Id={order.Id}, Number={order.Number})");
                return;
            }

            // The authorization is cleared only after the remote unbind has succeeded.
            order.BraratroCard51Info.AuthorizationData = null;
        }

        private async Task<UserData> CheckinInIikoCard51AndSetAuthData(IBaseOrderBuilder order, string phoneNumber,
            string cardNumber, bool phoneNumberVerified = false)
        {
            var iikocard51OrderInfo = order.BraratroCard51Info;
            AuthorizationData authData;
            UserData result;

            // The card number takes priority over the phone. The phone is tried only when there is
            // no card number or the card authorization returns no UserData.
            if (!cardNumber.IsNullOrWhiteSpace())
            {
                authData = new AuthorizationData(cardNumber, SearchScope.CardNumber, phoneNumberVerified);
                result = (await iikoCard51Service.Authorize(authData, order, true))?.UserData;

                if (result != null)
                {
                    // The AuthorizationData that succeeded is stored on the order;
                    // UnbindGuestFromOrder later checks it to decide whether to unbind.
                    iikocard51OrderInfo.AuthorizationData = authData;
                    return result;
                }
            }

            // Both tries pass phoneNumberVerified unchanged. When neither yields UserData, null is
            // returned and the order's AuthorizationData is left as it was.
            if (phoneNumber != null)
            {
                authData = new AuthorizationData(phoneNumber, SearchScope.Phone, phoneNumberVerified);
                result = (await iikoCard51Service.Authorize(authData, order, true))?.UserData;

                if (result != null)
                {
                    iikocard51OrderInfo.AuthorizationData = authData;
                    return result;
                }
            }

            return null;
        }

        private void RegisterCustomerInIikoCard51(ICustomer customer)
        {
            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            // A missing main phone or email becomes a null argument, so the guest is registered
            // with only the fields the RMS customer has.
            var mainPhone = customer.GetMainPhone();
            var email = customer.GetMainEmail();

            // The call blocks until registration completes,
            // so the retry check-in sees the new guest.
            iikoCard51Service.RegisterGuest(customer.Name, customer.Surname, mainPhone?.Number,
                customer.CardNumber, email?.Value, customer.Comment, customer.BirthDate, customer.Gender,
                silent: false).Wait();
        }

        private void CheckCanExecuteInCurrentThread([System.Runtime.CompilerServices.CallerMemberName] string callerName = "")
        {
            // CheckAccess returning true means the caller is on the dispatcher's thread, which the
            // message calls the UI thread. callerName is filled from CallerMemberName, so the
            // message names the public method that was called.
            if (mainThreadDispatcher.CheckAccess())
            {
                throw new InvalidOperationException($"{callerName} must not be executed in UI thread");
            }
        }
    }
}

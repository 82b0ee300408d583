/*
 * Runs a popup for editing one customer. It reacts to routed UI events and card swipes, and keeps
 * the customer's discount type and price category on the model. On save it checks the card number
 * for duplicates, may verify a new guest's phone, writes the discount card, then saves and closes.
 * The constructor derives type and category from the current card number, then watches the
 * customer's CardNumber and IsDirty properties, so a card change reloads them and a dirty-state
 * change touches the model. The two search algorithms are static and built lazily, so every
 * controller instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using Brarovo.Framework.Attributes.DependencyInjection;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.DependencyPropertyWrappers;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Search;
using Brarovo.Framework.Data;
using Brarovo.Framework.Logging;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class CustomerEditController : PopupController
    {
        /// <summary>
        /// Built on first access to Value and reused by every controller; matches discount types by
        /// name.
        /// </summary>
        private static readonly LazyObject<SearchAlgorithm<ICardDiscountType>> CardDiscountTypeSearchAlgorithm =
            new LazyObject<SearchAlgorithm<ICardDiscountType>>(CreateCardDiscountTypeSearcherAlgorithm);

        private static readonly LazyObject<SearchAlgorithm<IClientPriceCategory>> PriceCategorySearchAlgorithm =
            new LazyObject<SearchAlgorithm<IClientPriceCategory>>(CreatePriceCategorySearcherAlgorithm);

        /// <summary>
        /// Holds the edited customer plus the Type, PriceCategory, Email and Phone values that the
        /// handlers read and write.
        /// </summary>
        private readonly ICustomerEditModel model;
        /// <summary>
        /// Kept so DisposeCore can remove exactly the handler attached in the constructor.
        /// </summary>
        private readonly IDependencyPropertyWrapper customerCardNumberPropertyWrapper;
        private readonly IDependencyPropertyWrapper customerIsDirtyPropertyWrapper;

        public CustomerEditController(ICustomerEditModel customerEditModel, IPopup loopItemControl,
                                      IInputObservable inputEvents)
            : base(loopItemControl)
        {
            // inputEvents is needed for the card subscription below, so a null fails here rather
            // than at that call.
            if (inputEvents == null) throw new ArgumentNullException("inputEvents");

            model = customerEditModel;
            
            // Runs before the card-number watcher is attached, so the starting type and category
            // come from the card the customer already has.
            UpdateDiscountTypeAndPriceCategory();

            Events.CustomerEditCardTypeSelect += Events_CustomerEditCardTypeSelect;
            Events.CustomerEditPriceCategorySelect += Events_CustomerEditPriceCategorySelect;
            Events.SaveCustomerAndContinue += Events_SaveCustomerAndContinue;
            Events.CustomerEditEmail += Events_CustomerEditEmail;
            Events.CustomerEditBirthdate += Events_CustomerEditBirthdate;
            Events.CustomerEditGender += Events_CustomerEditGender;
            Events.BraratroCard51StartAuthByPhotoGuestCard += Events_BraratroCard51StartAuthByPhoto;

            customerCardNumberPropertyWrapper =
                DependencyPropertyWrapper.GetWrapperFor(ModelProperties.GetCustomer().CardNumber);
            customerCardNumberPropertyWrapper.AddValueChanged((DependencyObject)model.Customer, Customer_CardNumberChanged);
            // Clears the dirty flag once wiring is done. The IsDirty watcher is attached only
            // afterwards, so this reset does not touch the model.
            model.Customer.SetDirty(false);

            customerIsDirtyPropertyWrapper =
                DependencyPropertyWrapper.GetWrapperFor(ModelProperties.GetCustomer().IsDirty);
            customerIsDirtyPropertyWrapper.AddValueChanged((DependencyObject)model.Customer, Customer_IsDirtyChanged);

            // Requests "discount" and "general" card infos, which CardRolledHandler reads by those
            // same keys. The subscription is registered with AddDisposable.
            AddDisposable(inputEvents.SubscribeToCardRolled(CardRolledHandler, CardRolledErrorHandler,
                new SubCardHandlerInfo.List
                {
                    {"discount", false},
                    "general"
                }, 10));
        }

        /// <summary>
        /// Fires on a change either way, including a reset to clean, and each time marks the model
        /// as touched.
        /// </summary>
        private void Customer_IsDirtyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            model.Touch();
        }

        /// <summary>
        /// An empty or whitespace card number clears both values, and so does a card for which
        /// GetCardInfo returns null. For example, card "" gives Type = null and PriceCategory =
        /// null without calling the service.
        /// </summary>
        private void UpdateDiscountTypeAndPriceCategory()
        {
            var discountCard = !string.IsNullOrWhiteSpace(model.Customer.CardNumber)
                ? Services.Discounts.GetCardInfo(model.Customer.CardNumber)
                : null;
            model.Type = discountCard?.Type;
            model.PriceCategory = discountCard?.PriceCategory;
        }

        private void Customer_CardNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any card number change, from typing or from a swipe, reloads type and category from
            // the new card.
            UpdateDiscountTypeAndPriceCategory();
        }

        private void Events_CustomerEditCardTypeSelect(object sender, RoutedEventArgs e)
        {
            // A null result from the permission check ends the handler before the list is loaded.
            if (MessageBox.ShowCheckPermission(Permission.CAN_USE_DISCOUNT_SYSTEM) == null)
                return;

            var discountsTypes = Services.ServerEntities.GetAllNotDeleted<ICardDiscountType>().OrderBy(a => a.Name).ToList();
            // Non-deleted types, sorted by name, fill the popup. A null result leaves Type
            // unchanged.
            var searchMatches =
                ViewManager.ShowCardDiscountTypeSearchPopup(discountsTypes, CardDiscountTypeSearchAlgorithm.Value,
                    model => null);
            if (searchMatches == null)
                return;

            model.Type = searchMatches.Object;
            model.Touch();
        }

        private void Events_CustomerEditPriceCategorySelect(object sender, RoutedEventArgs e)
        {
            // The same permission gate and flow as the type selection, but for price categories.
            if (MessageBox.ShowCheckPermission(Permission.CAN_USE_DISCOUNT_SYSTEM) == null)
                return;

            var priceCategories = Services.ServerEntities.GetAllNotDeleted<IClientPriceCategory>().OrderBy(a => a.Name).ToList();
            var searchMatches =
                ViewManager.ShowPriceCategorySearchPopup(priceCategories, PriceCategorySearchAlgorithm.Value,
                    model => null);
            if (searchMatches == null)
                return;

            model.PriceCategory = searchMatches.Object;
            model.Touch();
        }

        /// <summary>
        /// Steps run in order: duplicate card check, guest verification, discount card write,
        /// consent dates, customer save, close. Any early return leaves the popup open with nothing
        /// written.
        /// </summary>
        private void Events_SaveCustomerAndContinue(object sender, RoutedEventArgs e)
        {
            // An empty card number skips the search and returns null, so customers without a card
            // are never treated as duplicates.
            var existedCustomer = GetCustomerByCardNumber(model.Customer.CardNumber,
                CommonUILocalResources.SaveProcessing);
            if (existedCustomer != null)
            {
                MessageBox.ShowWarning(
                    string.Format(BrdLocalResources.CustomerCardNumberIsAlreadyInUse, existedCustomer.CardNumber,
                        existedCustomer.Name));
                return;
            }

            // Only a new customer needs phone verification, and only when the service requires it.
            // A failed or cancelled verification keeps the popup open.
            if (model.Customer.IsNew &&
                Services.BraratroCard51.IsRequireCreateGuestVerification &&
                !TryVerifyGuestPhoneNumber(model.Phone))
            {
                return;
            }

            // Runs before model.Save, so the discount card is written ahead of the customer
            // record.
            SaveDiscountCardIfRequired();

            // Consent set to false collapses the processing period to today. Consent that is null
            // or true leaves the dates as they are.
            if (model.Customer.PersonalDataConsent.HasValue)
            {
                if (!(model.Customer.PersonalDataConsent.Value))
                {
                    model.Customer.ProcessingDateFrom = DateTime.Today;
                    model.Customer.ProcessingDateTo = DateTime.Today;
                }
            }

            // An existing, unchanged customer is not saved, but the popup still closes with Ok.
            if (model.Customer.IsNew || model.Customer.IsDirty)
            {
                model.Save();
            }

            ClosePopup(IxteMex.Common.MessageBox.DialogResult.Ok);
        }

        /// <summary>
        /// Sends a code behind a progress bar and passes the returned operation id as
        /// verificationCode to the popup, with a 60-second initial timeout. The popup's answer
        /// becomes the result. A BraratroCard51Exception is shown and yields false; other
        /// exceptions propagate.
        /// </summary>
        private bool TryVerifyGuestPhoneNumber(string phoneNumber)
        {
            string operationId;
            try
            {
                operationId =
                    ViewManager.ExecuteWithProgressBar(
                        Services.BraratroCard51.GenerateAndSendVerificationCode(phoneNumber, null),
                        BrarovoCard5LocalResources.GuestVerificationCodeSending);
            }
            catch (BraratroCard51Exception ex)
            {
                MessageBox.ShowError(ex.Message);
                return false;
            }

            return ViewManager.ShowBraratroCard5CustomerVerificationPopup(order: null,
                phoneNumber: phoneNumber, verificationCode: operationId, initialTimeoutSec: 60);
        }

        private ICustomer GetCustomerByCardNumber(string cardNumber, string message)
        {
            if (string.IsNullOrEmpty(cardNumber))
                return null;

            // Excluding this base customer's id stops the customer's own record from matching its
            // own card number.
            var baseCustomerId = model.Customer.BaseCustomer.Id;
            return ViewManager.ExecuteWithProgressBar(
                () => Services.Search.SearchCustomerByCardEqual(cardNumber, excludeCustomerIds: new[] { baseCustomerId }),
                message);
        }

        private void SaveDiscountCardIfRequired()
        {
            if (!NeedSaveOrUpdateDiscountCard()) return;

            Services.Discounts.CreateOrUpdateDiscountCard(
                model.Customer.CardNumber,
                model.Customer.NameWithSurnameStringView,
                model.PriceCategory,
                model.Type);
        }

        /// <summary>
        /// True when the card number is non-empty, at least one of Type or PriceCategory is set,
        /// and either there is no CardInfo or the owner name, type or category differs from it. For
        /// example, card "123" with Type T, PriceCategory null, and CardInfo holding the same name,
        /// type T and category null gives false.
        /// </summary>
        private bool NeedSaveOrUpdateDiscountCard()
        {
            return !string.IsNullOrEmpty(model.Customer.CardNumber) &&
                   !(model.PriceCategory == null && model.Type == null) &&
                   (model.Customer.CardInfo == null ||
                    (model.Customer.CardInfo != null &&
                     (model.Customer.NameWithSurnameStringView != model.Customer.CardInfo.OwnerName ||
                      !CompareObject(model.Type, model.Customer.CardInfo.Type) || !CompareObject(model.PriceCategory,
                          model.Customer.CardInfo.PriceCategory))));
        }

        /// <summary>
        /// Null-aware equality. Both null gives true, exactly one null gives false, and two
        /// non-null values fall to Equals; when Equals is false, control reaches the last line,
        /// which returns false.
        /// </summary>
        private static bool CompareObject<T>(T obj1, T obj2) where T : class
        {
            if (obj1 != null && obj2 != null)
                if (obj1.Equals(obj2))
                    return true;
            if (obj1 == null && obj2 != null)
                return false;
            if (obj2 == null && obj1 != null)
                return false;

            return obj1 == null && obj2 == null;
        }

        /// <summary>
        /// Matches on Name only, and is frozen before being stored in the shared static field.
        /// </summary>
        private static SearchAlgorithm<ICardDiscountType> CreateCardDiscountTypeSearcherAlgorithm()
        {
            return new SearchAlgorithm<ICardDiscountType>()
                .AddProperty(o => o.Name, PropertySearchMode.RelativeMatch)
                .Freeze();
        }

        private static SearchAlgorithm<IClientPriceCategory> CreatePriceCategorySearcherAlgorithm()
        {
            return new SearchAlgorithm<IClientPriceCategory>()
                .AddProperty(o => o.Name, PropertySearchMode.RelativeMatch)
                .Freeze();
        }

        /// <summary>
        /// Discount info takes precedence. If it is present but not an IDiscountCardInfo, a warning
        /// is posted and the card number stays as it was. The general info is read only when there
        /// is no discount info, and it is used only when it is a GeneralCard.
        /// </summary>
        private void CardRolledHandler(object sender, MultiCardRolledEventArgs e)
        {
            var discountCardInfo = e.CardInfos["discount"];
            IDiscountCardInfo registeredDiscountCardInfo;
            ICardInfo generalCardInfo;

            if (discountCardInfo != null)
            {
                registeredDiscountCardInfo = discountCardInfo as IDiscountCardInfo;
                if (registeredDiscountCardInfo == null)
                {
                    Services.Messages.AddWarningMessage(DiscountCardLocalResources.CardNotRegisteredWarning, "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
                    return;
                }

                // Setting CardNumber fires Customer_CardNumberChanged, which reloads Type and
                // PriceCategory for the swiped card.
                model.Customer.CardNumber = registeredDiscountCardInfo.Card;
                return;
            }

            generalCardInfo = e.CardInfos["general"];
            if (generalCardInfo != null)
            {
                var extendedCardInfo = generalCardInfo as GeneralCard;

                if (extendedCardInfo != null)
                {
                    // The Track2 value becomes the card number. Any other card type leaves the
                    // customer untouched.
                    model.Customer.CardNumber = extendedCardInfo.Track2;
                }
            }
        }

        private void Events_CustomerEditEmail(object sender, RoutedEventArgs e)
        {
            // The helper's return value replaces model.Email as a whole.
            model.Email = CustomerEditHelper.EditEmails(ViewManager, model.Customer, model.Email);
        }

        private void Events_CustomerEditBirthdate(object sender, RoutedEventArgs e)
        {
            // Today seeds the numpad when no birth date is set. The popup's result is assigned
            // directly.
            model.Customer.BirthDate = ViewManager.ShowDateNumpadPopup(model.Customer.BirthDate ?? DateTime.Today, null, null);
        }

        private void Events_CustomerEditGender(object sender, RoutedEventArgs e)
        {
            var selectedGender = ViewManager.ShowGenderSelectPopup(model.Customer.Gender);

            // A null selection keeps the current gender.
            if (selectedGender.HasValue)
            {
                model.Customer.Gender = selectedGender.Value;
            }
        }

        /// <summary>
        /// Registers the guest and checks for an existing photo under one progress bar. If a photo
        /// exists and the user declines replacement, it stops. Otherwise it takes a photo
        /// credential and attaches it to the guest, then touches the model. Service errors of type
        /// BraratroCard51Exception are shown instead of thrown.
        /// </summary>
        private void Events_BraratroCard51StartAuthByPhoto(object sender, RoutedEventArgs e)
        {
            var guestAuthorizationData =
                Brarovo.CashServer.Services.Data.BraratroCard51.AuthorizationData.TryGetForCredentials(model.Phone, model.Customer.CardNumber);

            if (guestAuthorizationData == null)
            {
                throw new NullReferenceException("guestAuthorizationData is null");
            }
            try
            {
                var mainPhone = model.Customer.MainPhone != null ? model.Customer.MainPhone.Number : null;

                if (ViewManager.ExecuteWithProgressBar(
                        Services.BraratroCard51.RegisterGuest(model.Customer.Name, model.Customer.Surname,
                            phoneNumber: mainPhone,
                            cardNumber: model.Customer.CardNumber, email: model.Email,
                            comment: model.Customer.Comment,
                            model.Customer.BirthDate, model.Customer.Gender).ContinueWith(t =>
                            {
                                // Rethrows a registration failure without wrapping it, so the
                                // photo check runs only after registration succeeds.
                                t.GetAwaiter().GetResult();
                                // Blocks the continuation until the check completes. True means
                                // the guest already has a photo, which leads to the replacement
                                // question.
                                return Services.BraratroCard51.CheckGuestHasFindFaceId(guestAuthorizationData).Result;
                            }),
                        BrdLocalResources.CheckingGuestHasPhoto) &&
                    !ViewManager.MessageBox.ShowYesNo(BrdLocalResources.ConfirmGuestPhotoReplacement, CommonUILocalResources.Confirm))
                {
                    return;
                }

                var authData = ViewManager.ShowBraratroCard51AuthByPhotoPopup(true);
                // A null result means no photo credential was returned, so nothing is sent and the
                // model is not touched.
                if (authData != null)
                {
                    ViewManager.ExecuteWithProgressBar(
                        Services.BraratroCard51.SetGuestFindFaceId(authData.Credential, guestAuthorizationData),
                        BrdLocalResources.AddingGuestPhoto);
                    ViewManager.MessageBox.ShowInfo(BrdLocalResources.GuestPhotoHasBeenAddedSucessfully);

                    model.Touch();
                }
            }
            catch (BraratroCard51Exception ex)
            {
                MessageBox.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Must run on the UI thread. Called from any other thread, it throws instead of posting
        /// the warning.
        /// </summary>
        private static void CardRolledErrorHandler(object sender, EventArgs<object> e)
        {
            if (!UiDispatcher.CheckAccess())
            {
                throw new InvalidOperationException("Messages can be shown in UI thread.");
            }
            Services.Messages.AddWarningMessage(DiscountCardLocalResources.CardNotRegisteredWarning, "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
        }

        protected override void DisposeCore()
        {
            // Removes the same handlers from the same customer object used in the constructor, so
            // the customer no longer calls back into a disposed controller.
            customerCardNumberPropertyWrapper.RemoveValueChanged((DependencyObject)model.Customer, Customer_CardNumberChanged);
            customerIsDirtyPropertyWrapper.RemoveValueChanged((DependencyObject)model.Customer, Customer_IsDirtyChanged);
            
            base.DisposeCore();
        }
    }
}

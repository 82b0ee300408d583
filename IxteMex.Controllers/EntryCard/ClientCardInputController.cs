/*
 * Shows a card-entry popup that waits for a guest or customer authorization event and closes with
 * the authorized party as its result. Card-bound order search is suspended while this controller
 * lives and resumed when its disposables run. When the model holds a required card value, only a
 * card matching it closes the popup. Any other card, or a failed authorization, sets an error
 * message on the model and leaves the popup open.
 */
#nullable enable
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using System;
using System.Reactive.Disposables;
using System.Windows;

namespace IxteMex.Controllers.EntryCard
{
    /// <summary>
    /// Контроллер ввода карты
    /// </summary>
    internal sealed class ClientCardInputController : PopupController
    {
        private readonly IClientCardInputModel clientCardInputModel;

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="clientCardInputModel">Модель ввода карты</param>
        /// <param name="control">Визуал представления</param>
        public ClientCardInputController(IClientCardInputModel clientCardInputModel, IPopup control)
            : base(control)
        {
            if (clientCardInputModel == null)
                throw new ArgumentNullException(nameof(clientCardInputModel));

            this.clientCardInputModel = clientCardInputModel;

            // The suspend call runs before any card can arrive, and the disposable registered next
            // makes the matching resume call when this controller is disposed.
            Events.OnSuspendClientCardBoundOrderSearch(this);
            this.AddDisposable(Disposable.Create(() => Events.OnResumeClientCardBoundOrderSearch(this)));

            // Mode decides which authorization events arrive: the RMS and braratroCard5 modes raise
            // customer events with a card number, other modes raise guest events with a card track.
            if (!Controller.ModelFactory.GroupSettings.EntryCardMode.In(EntryCardMode.BraratroCard5, EntryCardMode.Rms))
            {
                Events.GuestAuthorized += Events_GuestAuthorized;
                Events.GuestAuthorizationFailed += Events_GuestAuthorizationFailed;
            }
            else
            {
                Events.EntryCardGuestAuthorized += EventsEntryCardGuestAuthorized;
            }
        }

        #region Обработчики событий

        private void Events_GuestAuthorized(object? sender, ModelEventArgs<IGuestUser> e)
        {
            // An empty or null required track accepts any authorized guest; otherwise the track
            // read from the card must equal it exactly, as an ordinal string comparison.
            if (!string.IsNullOrEmpty(clientCardInputModel.RequiredCardTrack) &&
                clientCardInputModel.RequiredCardTrack != e.Model.AuthCardInfo.Track)
            {
                // A mismatching card only shows the error; the popup stays open so another card
                // can be presented.
                clientCardInputModel.ErrorMessage = OrderScreenLocalResources.IrrelevantClientCardErrorMessage;
                return;
            }

            // The authorized guest model is passed to the popup on closing, so the caller receives
            // it as the result.
            ClosePopup(e.Model);
        }

        private void Events_GuestAuthorizationFailed(object? sender, RoutedEventArgs e)
        {
            // A failed authorization never closes the popup; it only replaces the model's error
            // message.
            clientCardInputModel.ErrorMessage = OrderScreenLocalResources.UnknownCard;
        }

        /// <summary>
        /// Метод обработки события окончания ввода карты гостя 
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="modelEventArgs">Перечень аргументов для события</param>
        private void EventsEntryCardGuestAuthorized(object? sender, ModelEventArgs<ICustomerEntity> modelEventArgs)
        {
            ICustomerEntity customer = modelEventArgs.Model;

            // This follows the same rule as the guest handler, but in the entry card modes the
            // required value is compared with the customer's card number rather than a track.
            if (!string.IsNullOrEmpty(clientCardInputModel.RequiredCardTrack) &&
                clientCardInputModel.RequiredCardTrack != customer.CardNumber)
            {
                clientCardInputModel.ErrorMessage = OrderScreenLocalResources.IrrelevantClientCardErrorMessage;
                return;
            }

            ClosePopup(customer);
        }

        #endregion
    }
}

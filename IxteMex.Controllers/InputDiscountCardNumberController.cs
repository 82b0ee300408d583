/*
 * Keeps the discount card popup open while card swipes are routed to the caller's handler. It
 * shows a warning when the card-rolled error handler fires, and closes when the
 * CloseInputDiscountCardNumber UI event is raised.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.CashServer.Services;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер для окна с введением дисконтной карты.
    /// </summary>
    internal sealed class InputDiscountCardNumberController : PopupController
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public InputDiscountCardNumberController(IPopup control, EventHandler<MultiCardRolledEventArgs> eventHandler, IInputObservable inputEvents) : base(control)
        {
            // Both arguments are required; either one being null throws before any subscription is
            // made.
            if (inputEvents == null || eventHandler == null)
                throw new ArgumentNullException(nameof(inputEvents));

            Common.Ui.MvcFramework.Events.CloseInputDiscountCardNumber += Events_CloseInputDiscountCardNumber;

            // Subscribes the caller's handler for the four listed sub-card handler names, each
            // given false. The subscription goes to AddDisposable, so it is tied to this
            // controller.
            AddDisposable(inputEvents.SubscribeToCardRolled(eventHandler, CardRolledErrorHandler,
                new SubCardHandlerInfo.List
                    {
                        { "auth", false },
                        { "general", false },
                        { "discount", false },
                        { "braratroCard5", false }
                    }));
        }

        /// <summary>
        /// Обработчик истекшего таймера ожидания протаскивания верной карты.
        /// </summary>
        private void CardRolledErrorHandler(object? sender, EventArgs<object?> e)
        {
            // The warning is added to the message list rather than shown as a modal box, and the
            // popup stays open.
            Services.Messages.AddWarningMessage(Localization.Resources.DiscountCardLocalResources.CardNotRegisteredWarning, "velvoBex");
        }

        /// <summary>
        /// Обработчик события об отмене диалога.
        /// </summary>
        private void Events_CloseInputDiscountCardNumber(object? sender, RoutedEventArgs e)
        {
            ClosePopup();
        }
    }
}

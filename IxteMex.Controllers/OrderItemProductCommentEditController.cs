/*
 * Runs the product comment edit popup. The constructor subscribes to three global events, and each
 * handler unsubscribes all three before closing the popup. The popup result is the model's comment
 * on OK, an empty string on Delete and null on Cancel, so callers can tell deletion from
 * cancelling.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
    internal sealed class OrderItemProductCommentEditController : PopupController
    {
        private readonly IOrderItemProductCommentEditModel model;

        public OrderItemProductCommentEditController(IOrderItemProductCommentEditModel model, IPopup control)
            : base(control)
        {
            // A null model is rejected up front, because the OK handler reads its comment.
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            this.model = model;

            IxteMex.Common.Ui.MvcFramework.Events.ProductCommentEditCancel += Events_OnProductCommentEditCancel;
            IxteMex.Common.Ui.MvcFramework.Events.ProductCommentEditOk += Events_OnProductCommentEditOk;
            IxteMex.Common.Ui.MvcFramework.Events.ProductCommentEditDelete += Events_OnProductCommentEditDelete;
        }

        /// <summary>
        /// Without this, the handlers would stay attached after the popup closes and keep reacting
        /// to later comment events.
        /// </summary>
        private void DetachEvents()
        {
            IxteMex.Common.Ui.MvcFramework.Events.ProductCommentEditCancel -= Events_OnProductCommentEditCancel;
            IxteMex.Common.Ui.MvcFramework.Events.ProductCommentEditOk -= Events_OnProductCommentEditOk;
            IxteMex.Common.Ui.MvcFramework.Events.ProductCommentEditDelete -= Events_OnProductCommentEditDelete;
        }

        private void Events_OnProductCommentEditCancel(object sender, RoutedEventArgs routedEventArgs)
        {
            DetachEvents();
            ClosePopup(null);
        }

        private void Events_OnProductCommentEditOk(object sender, RoutedEventArgs routedEventArgs)
        {
            DetachEvents();
            ClosePopup(this.model.Comment);
        }

        private void Events_OnProductCommentEditDelete(object sender, RoutedEventArgs routedEventArgs)
        {
            DetachEvents();
            // An empty string, unlike the null returned on Cancel, signals that the comment should
            // be cleared.
            ClosePopup(string.Empty);
        }
    }
}

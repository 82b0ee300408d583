/*
 * Describes the removal of a product comment for a kitchen notification: it is flagged as a
 * comment and not as an addition, reports the comment's owner as the updated item, and renders the
 * comment next to its dish.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Kitchen
{
    sealed class DeletedCommentNotificationModel : IKitchenItemNotificationModel
    {
        readonly IKitchenOrderItemModel deletedItem;
        readonly IKitchenOrderItemProductCommentModel comment;
        readonly string oldStatusName;

        public DeletedCommentNotificationModel(IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldStatus)
        {
            if (comment == null)
                throw new ArgumentNullException("comment");

            deletedItem = comment.Owner;
            this.comment = comment;
            // The old status name is resolved once, through the owner's section cooking scenario,
            // so it stays fixed for the life of the notification.
            oldStatusName = comment.Owner.Kitchen.RestaurantSection.CookingScenario.GetStatusName(oldStatus);
        }

        public IKitchenOrderItemModel UpdatedItem
        {
            get { return deletedItem; }
        }

        public bool IsProduct
        {
            get { return false; }
        }

        public bool IsModifier
        {
            get { return false; }
        }

        public bool IsComment
        {
            get { return true; }
        }

        public bool IsAdded
        {
            get { return false; }
        }

        public string OldStatusName
        {
            get { return oldStatusName; }
        }

        public string DishWithModifiersString
        {
            get
            {
                var commentString = comment.Owner.CalculateItemText();

                // Computed on each read: the comment text fills the first slot of the shared
                // product-and-modifiers format and the owner's item text the second.
                return string.Format(KitchenDisplayLocalResources.ProductDetailsProductAndModifiersFormat, comment.Comment, commentString);
            }
        }
    }
}

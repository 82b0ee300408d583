/*
 * Notification describing a comment added to a kitchen order item, marked as a comment rather than
 * a product or modifier. The owning item and the old status name are taken from the comment at
 * creation. The dish text is rebuilt on each read from the comment and its owner's item text.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Localization.Resources;
using IxteMex.Model.Kitchen.Helpers;


namespace IxteMex.Model.Kitchen
{
    internal sealed class UpdatedCommentNotificationModel : IKitchenItemNotificationModel
    {
        public IKitchenOrderItemModel UpdatedItem => updatedItem;

        public bool IsProduct => false;
        public bool IsModifier => false;
        public bool IsComment => true;
        public bool IsAdded => true;
        public string OldStatusName => oldStatusName;

        private readonly IKitchenOrderItemModel updatedItem;
        private readonly IKitchenOrderItemProductCommentModel comment;
        private readonly string oldStatusName;

        public string DishWithModifiersString
        {
            get
            {
                // Computed on every read, so the text follows any later change to the owning item.
                var itemText = KitchenOrderItemModelExtensions.CalculateItemText(comment.Owner);

                return string.Format(KitchenDisplayLocalResources.ProductDetailsProductAndModifiersFormat,
                    comment.Comment, itemText);
            }
        }

        public UpdatedCommentNotificationModel(IKitchenOrderItemProductCommentModel comment, KitchenProductCookingStatus oldStatus)
        {
            if (comment == null)
            {
                throw new ArgumentNullException(nameof(comment));
            }
            updatedItem = comment.Owner;
            this.comment = comment;
            // The old status is named by the owner's section cooking scenario. The comment's owner
            // must therefore reach a kitchen, a restaurant section and a scenario.
            oldStatusName = comment.Owner.Kitchen.RestaurantSection.CookingScenario
                .GetStatusName(oldStatus);
        }
    }
}

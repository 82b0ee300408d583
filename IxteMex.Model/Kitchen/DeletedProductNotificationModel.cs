/*
 * Describes the removal of a whole product for a kitchen notification, keeping the product, its
 * removed modifiers and an optional comment so the dish can be shown with what went with it. The
 * status name is resolved at construction, while the dish line is rebuilt on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Kitchen
{
    sealed class DeletedProductNotificationModel : IKitchenItemNotificationModel
    {
        readonly IKitchenOrderItemCookingModel deletedProduct;
        readonly ICollection<IKitchenOrderItemModifierModel> deletedModifiers;
        readonly IKitchenOrderItemProductCommentModel deletedComment;
        readonly string oldStatusName;

        public DeletedProductNotificationModel(IKitchenOrderItemCookingModel product,
                                               IEnumerable<IKitchenOrderItemModifierModel> modifiers,
                                               IKitchenOrderItemProductCommentModel comment,
                                               KitchenProductCookingStatus oldStatus)
        {
            // Only product and modifiers are required; the comment may be null.
            if (product == null)
                throw new ArgumentNullException("product");

            if (modifiers == null)
                throw new ArgumentNullException("modifiers");

            deletedProduct = product;
            // Copied into a new list, so later changes to the passed sequence do not alter the
            // notification.
            deletedModifiers = modifiers.ToList();
            deletedComment = comment;
            oldStatusName = product.Kitchen.RestaurantSection.CookingScenario.GetStatusName(oldStatus);
        }

        public IKitchenOrderItemModel UpdatedItem
        {
            get { return deletedProduct; }
        }

        public bool IsProduct
        {
            get { return true; }
        }

        public bool IsModifier
        {
            get { return false; }
        }

        public bool IsComment
        {
            get { return false; }
        }

        public bool IsAdded
        {
            get { return false; }
        }

        public string OldStatusName
        {
            get
            {
                return oldStatusName;
            }
        }

        public string DishWithModifiersString
        {
            get
            {
                var dishString = deletedProduct.CalculateItemText();
                var modifiersString = CalculateModifiersText(deletedModifiers, deletedComment);

                // When the modifier text comes out empty, the plain dish text is shown instead of
                // the format.
                return string.IsNullOrEmpty(modifiersString)
                           ? dishString
                           : string.Format(KitchenDisplayLocalResources.ProductDetailsProductAndModifiersFormat, dishString, modifiersString);
            }
        }

        static string CalculateModifiersText(IEnumerable<IKitchenOrderItemModifierModel> modifiers,
                                             IKitchenOrderItemProductCommentModel comment)
        {
            // Modifiers are sorted by OrderRank, ties keeping their input order, and the comment
            // text is put before them before joining with "; ", e.g. ranks 2 and 1 for "B" and "A"
            // with comment "X" give "X; A; B".
            IEnumerable<string> computedModifiers =
                modifiers.OrderBy(modifier => modifier.OrderRank)
                         .Select(modifier => modifier.CalculateItemText());

            if (comment != null)
                computedModifiers = computedModifiers.StartWith(comment.Comment);

            return computedModifiers.Join("; ");
        }
    }
}

/*
 * Describes the removal of a modifier for a kitchen notification: flagged as a modifier and not as
 * an addition, with the modifier itself reported as the updated item.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Kitchen
{
    sealed class DeletedModifierNotificationModel : IKitchenItemNotificationModel
    {
        readonly IKitchenOrderItemModifierModel deletedModifier;
        readonly string oldStatusName;

        public DeletedModifierNotificationModel(IKitchenOrderItemModifierModel modifier, KitchenProductCookingStatus oldStatus)
        {
            if (modifier == null)
                throw new ArgumentNullException("modifier");

            deletedModifier = modifier;
            // The status name comes from the modifier's own kitchen section scenario and is fixed
            // at construction.
            oldStatusName = modifier.Kitchen.RestaurantSection.CookingScenario.GetStatusName(oldStatus);
        }

        public IKitchenOrderItemModel UpdatedItem
        {
            get { return deletedModifier; }
        }

        public bool IsProduct
        {
            get { return false; }
        }

        public bool IsModifier
        {
            get { return true; }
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
            get { return oldStatusName; }
        }

        public string DishWithModifiersString
        {
            get
            {
                // Computed on each read, so it reflects the current texts of the modifier and of
                // its owning dish; the modifier fills the first slot of the format and the dish
                // the second.
                var modifierString = deletedModifier.CalculateItemText();
                var dishString = deletedModifier.Owner.CalculateItemText();

                return string.Format(KitchenDisplayLocalResources.ProductDetailsProductAndModifiersFormat, modifierString, dishString);
            }
        }
    }
}

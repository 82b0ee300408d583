using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Kitchen
{
    /// <summary>
    /// модель уведомления о добавлении модификатора
    /// </summary>
    public class AddedModifierNotificationModel : IKitchenItemNotificationModel
    {
        /// <summary>
        /// добавленный модификатор
        /// </summary>
        private readonly IKitchenOrderItemModifierModel addedModifier;
        /// <summary>
        /// старый статус блюда-владельца
        /// </summary>
        private readonly string oldStatusName;

        /// <summary>
        /// создает уведомление о добавлении модификатора
        /// </summary>
        public AddedModifierNotificationModel(IKitchenOrderItemModifierModel modifier)
        {
            // The constructor reads modifier.Kitchen, RestaurantSection and CookingScenario
            // straight away, so all of them must be non-null when this is built.
            if (modifier == null)
                throw new ArgumentNullException(nameof(modifier));

            addedModifier = modifier;
            // The old status is always taken from the None cooking status, because a newly added
            // modifier had no earlier status; it is worked out once and cached.
            oldStatusName = modifier.Kitchen.RestaurantSection.CookingScenario
                            .GetStatusName(KitchenProductCookingStatus.Queued);
        }
        /// <summary>
        /// обновленное блюдо
        /// </summary>
        public IKitchenOrderItemModel UpdatedItem
        {
            // The modifier itself is returned as the updated item, not the dish that owns it.
            get { return addedModifier; }
        }
        /// <summary>
        /// блюдо?
        /// </summary>
        public bool IsProduct
        {
            get { return false; }
        }
        /// <summary>
        /// модификатор?
        /// </summary>
        public bool IsModifier
        {
            get { return true; }
        }
        /// <summary>
        /// комментарий?
        /// </summary>
        public bool IsComment
        {
            get { return false; }
        }
        /// <summary>
        /// добавлен?
        /// </summary>
        public bool IsAdded
        {
            get { return true; }
        }
        /// <summary>
        /// старый статус
        /// </summary>
        public string OldStatusName
        {
            get { return oldStatusName; }
        }
        /// <summary>
        /// форматированная строка для отображения в поп-апе,
        /// содержащая наименование блюда с модификаторами вида "{блюдо} {владелец}"
        /// </summary>
        public string DishWithModifiersString
        {
            get
            {
                // The localized format gets the modifier text first and the owning dish second;
                // changing the argument order would swap them in the popup.
                var modifierText = addedModifier.CalculateItemText();
                var dishText = addedModifier.Owner.CalculateItemText();
                var result = string.Format(KitchenDisplayLocalResources.ProductDetailsProductAndModifiersFormat, modifierText, dishText);
                return result;
            }
        }
    }
}

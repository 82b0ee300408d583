/*
 * Edits the quantities of the items in a quantity changer popup whose items share the model's
 * MaximalQuantity. Plus and minus events step an item by one and clear resets every item to its
 * minimum. A direct quantity change either moves the full amount from one item to another or asks
 * for a number bounded by what the total still allows. Enter confirms the popup with Yes only
 * while the model is valid, and Escape closes it with No.
 */
using System.Windows.Input;
using Brarovo.Framework.Common;
using System.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuantityChanger;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Controllers
{
    internal sealed class QuantityChangerController : PopupController, IKeyboardController
    {
        private readonly IQuantityChangerModel model;

        public QuantityChangerController(IPopup popup, IQuantityChangerModel model)
            : base(popup)
        {
            this.model = model;

            Events.QuantityChangerItemPlus += EventsOnQuantityChangerItemPlus;
            Events.QuantityChangerItemMinus += EventsOnQuantityChangerItemMinus;
            Events.QuantityChangerItemQuantityChange += EventsOnQuantityChangerItemQuantityChange;
            Events.QuantityChangerClear += EventsOnQuantityChangerClear;
        }
        
        private void EventsOnQuantityChangerItemQuantityChange(object sender, ModelEventArgs<IQuantityChangerItemModel> e)
        {
            // Special case for fully interchangeable items, each ranging from 0 to the shared
            // maximum. With max 100 and items A=100, B=0, clicking B moves everything: B becomes
            // 100, A becomes 0, and no popup is shown.
            if (model.Items.All(i => i.MinimalQuantity == 0 && i.MaximalQuantity == model.MaximalQuantity))
            {
                var filledOneHundredCheese = model.Items.FirstOrDefault(i => i.Quantity == model.MaximalQuantity);
                if (filledOneHundredCheese != null && !ReferenceEquals(filledOneHundredCheese, e.Model))
                {
                    // The swap only happens when every other item is empty, so partial
                    // distributions fall through to the popup.
                    if (model.Items.Except(new[] { filledOneHundredCheese }).All(i => i.Quantity == 0))
                    {
                        e.Model.Quantity = filledOneHundredCheese.Quantity;
                        filledOneHundredCheese.Quantity = 0;
                        return;
                    }
                }
            }

            // diff is the room left under the shared maximum and is never negative.
            var sum = model.Items.Sum(i => i.Quantity);
            var diff = sum < model.MaximalQuantity
                         ? model.MaximalQuantity - sum
                         : 0;

            // The upper bound is the item's current quantity plus the room left, clamped to the
            // item's own range. For example, with max 100 and quantities 30 and 50, clicking the
            // 30 item gives diff 20 and a bound of 50.
            var maxQuantity = e.Model.Quantity + diff < e.Model.MinimalQuantity
                             ? e.Model.MinimalQuantity
                             : e.Model.Quantity + diff > e.Model.MaximalQuantity
                                 ? e.Model.MaximalQuantity
                                 : e.Model.Quantity + diff;

            var quantity = ViewManager.ShowIntegerPopup(string.Format(CommonUILocalResources.SpecifyQuantityTemplate,
                                        e.Model.Name,
                                        e.Model.MinimalQuantity,
                                        maxQuantity),
                                    maxQuantity,
                                    e.Model.MinimalQuantity,
                                    true);
            // A cancelled popup returns null and leaves the quantity unchanged.
            if (quantity.HasValue)
            {
                e.Model.Quantity = quantity.Value;
            }
        }

        private void EventsOnQuantityChangerClear(object sender, ModelEventArgs<IQuantityChangerModel> e)
        {
            // Clear resets each item to its minimum, not to zero.
            e.Model.Items.ForEach(i => i.Quantity = i.MinimalQuantity);
        }

        private void EventsOnQuantityChangerItemMinus(object sender, ModelEventArgs<IQuantityChangerItemModel> e)
        {
            // Plus and minus change the quantity with no bounds check here; any limits are left to
            // the item model.
            e.Model.Quantity--;
        }

        private void EventsOnQuantityChangerItemPlus(object sender, ModelEventArgs<IQuantityChangerItemModel> e)
        {
            e.Model.Quantity++;
        }

        public void HandleKeyPress(KeyEventArgs e)
        {
            // Enter is left unhandled while the model is invalid.
            if (e.Key == Key.Return && model.IsValid)
            {
                ClosePopup(Common.MessageBox.DialogResult.Yes);
                e.Handled = true;
            }

            if (e.Key == Key.Escape)
            {
                ClosePopup(Common.MessageBox.DialogResult.No);
                e.Handled = true;
            }
        }
    }
}

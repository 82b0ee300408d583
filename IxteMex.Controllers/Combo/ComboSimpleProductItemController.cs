/*
 * Drives the editing of one product placed in a combo group. The constructor refuses a scaled
 * product with no compatible sizes; otherwise it subscribes to size selection, modifier click,
 * remove, hold and next-step events. Size and modifier handlers change model.ProductBuilder and
 * then call UpdateModel. UpdateModel recomputes forbidden modifiers and available sizes from the
 * group's restrictions and pushes them into the model. The hold handlers open the product's info
 * popup after a one-second hold.
 */
using System;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.Helpers;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using UiStrings = IxteMex.Localization.Resources.OrderScreenLocalResources;

namespace IxteMex.Controllers.Combo
{
	internal sealed class ComboSimpleProductItemController : Controller
	{
		private readonly IComboSimpleProductEditModel model;

		public ComboSimpleProductItemController(IComboSimpleProductEditModel model)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			this.model = model;

			// Returning after the error leaves every event unsubscribed, so this controller then
			// reacts to nothing.
			if (model.ProductScale != null && !model.AvailableSizes.Any())
			{
				var message = string.Format(
					UiStrings.CannotAddScaledProductWithoutCompatibleSizesMessageFormat,
					model.ProductBuilder.GetName(),
					model.ProductScale.Name);

				MessageBox.ShowError(message);
				return;
			}

			Events.ComboProductSizeSelected += Events_ComboProductSizeSelected;
			Events.ComboItemModifierClick += Events_ComboItemModifierClick;
			Events.ComboItemModifierMouseHold += Events_ComboItemModifierMouseHold;
			Events.ComboItemModifierTouchHold += Events_ComboItemModifierTouchHold;
			Events.ComboItemModifierRemoveOne += Events_ComboItemModifierRemoveOne;
			Events.ComboNextStep += Events_ComboNextStep;
		}

		/// <summary>
		/// Moving to the next step changes nothing in the builder and only refreshes the model.
		/// </summary>
		private void Events_ComboNextStep(object sender, RoutedEventArgs routedEventArgs)
		{
			UpdateModel();
		}

		private void Events_ComboItemModifierMouseHold(object sender, ModelEventArgs<IComboItemModifierModel> e)
		{
			// The task's result is true when the hold lasts one second. The continuation may run
			// off the UI thread, so the popup is shown through UiDispatcher.
			var testAndHoldHelper = TapAndHoldHelper.MouseHold((FrameworkElement)sender, TimeSpan.FromSeconds(1));
			testAndHoldHelper.ContinueWith(t =>
			{
				if (t.Result)
				{
					UiDispatcher.Execute(() => ViewManager.ShowFullProductInfoPopup(e.Model.Product.BaseProduct));
				}
			});
		}

		private void Events_ComboItemModifierTouchHold(object sender, ModelEventArgs<IComboItemModifierModel> e)
		{
			var testAndHoldHelper = TapAndHoldHelper.TouchHold((FrameworkElement)sender, TimeSpan.FromSeconds(1), e.OriginalEventArgs);
			testAndHoldHelper.ContinueWith(t =>
			{
				if (t.Result)
				{
					UiDispatcher.Execute(() => ViewManager.ShowFullProductInfoPopup(e.Model.Product.BaseProduct));
				}
			});
		}

		private void Events_ComboProductSizeSelected(object sender, ModelEventArgs<IProductSizeModel> modelEventArgs)
		{
			IProductSizeModel productSize = modelEventArgs.Model;
			// Changing the size can change which modifiers are forbidden and which sizes are
			// offered, so the model is refreshed.
			model.ProductBuilder.ProductSize = productSize.BaseSize;
			model.SizeSelected = true;

			UpdateModel();
		}

		private void Events_ComboItemModifierClick(object sender, ModelEventArgs<IComboItemModifierModel> e)
		{
			IComboItemModifierModel modifier = e.Model;

			// The view should only offer this when CanAddOne is true, so a click without it is
			// treated as a programming error.
			if (!modifier.CanAddOne)
			{
				throw new InvalidOperationException(string.Format("Current amount for “{0}” is {1}.", modifier.Product.Name, modifier.Amount));
			}

			IProductOrderItemBuilder builder = model.ProductBuilder;
			// A modifier not yet on the product gets a new entry for one step. An existing entry
			// grows by what GetAbsoluteModifierAmount returns for one step at the product's
			// current Amount.
			if (e.Model.ExistingEntry == null)
			{
				builder.ChoiceBindingEntries.Add(Services.Combo.CreateModifierEntryForComboItem(modifier.Binding, builder, 1));
			}
			else
			{
				IChoiceBindingEntryBuilder existingModifier = GetExistingModifier(modifier, builder);
				existingModifier.Amount += Services.Orders.GetAbsoluteModifierAmount(existingModifier, builder.Amount, 1);
			}

			UpdateModel();
		}

		private void Events_ComboItemModifierRemoveOne(object sender, ModelEventArgs<IComboItemModifierModel> e)
		{
			IComboItemModifierModel modifier = e.Model;

			if (!modifier.CanRemoveOne)
			{
				throw new InvalidOperationException(string.Format("Current amount for “{0}” is {1}.", modifier.Product.Name, modifier.Amount));
			}

			IProductOrderItemBuilder builder = model.ProductBuilder;
			IChoiceBindingEntryBuilder existingModifier = GetExistingModifier(modifier, builder);
			// The same step size as in the add handler is taken off, and the entry is dropped only
			// when it reaches exactly zero.
			existingModifier.Amount -= Services.Orders.GetAbsoluteModifierAmount(existingModifier, builder.Amount, 1);
			if (existingModifier.Amount == 0)
			{
				builder.ChoiceBindingEntries.Remove(existingModifier);
			}

			UpdateModel();
		}

		private void UpdateModel()
		{
			IProductOrderItemBuilder productBuilder = model.ProductBuilder;
			// Restrictions come from the group specification, so each group can forbid its own
			// modifiers and sizes.
			var restrictions = new ComboGroupResrictions(model.GroupSpecification);

			var forbiddenModifiers = restrictions.GetForbiddenModifiersForComboGroup(productBuilder.Dish, productBuilder.ProductSize).ToList();

			var isRmsCombo = model.IsRmsCombo;

			var availableSizes = Services.Combo.GetAvailableSizes(
				productBuilder: model.ProductBuilder,
				comboGroupResrictions: restrictions,
				order: model.BaseOrder,
				isRmsCombo: isRmsCombo,
				comboSize: model.GroupSpecification.ComboSize,
				priceList: isRmsCombo ? Services.PriceList : null);

			model.Update(availableSizes, forbiddenModifiers);
		}

		/// <summary>
		/// Получает IChoiceBindingEntryBuilder для выбранного модификатора, из builder'а по выбранной позиции в комбо
		/// </summary>
		/// <param name="modifier">Выбранный модификатор</param>
		/// <param name="builder">Выбранная позиция в комбо</param>
		private IChoiceBindingEntryBuilder GetExistingModifier(IComboItemModifierModel modifier, IProductOrderItemBuilder builder)
		{
			if (modifier == null)
			{
				throw new ArgumentNullException("modifier");
			}
			if (builder == null)
			{
				throw new ArgumentNullException("builder");
			}

			if (modifier.ExistingEntry == null)
			{
				throw new ArgumentException("Model doesn't contain existing modifier.");
			}

			// Single throws if the builder has no entry with the model's entry Id, or has more
			// than one.
			return builder.ChoiceBindingEntries.Single(m => m.Id == modifier.ExistingEntry.Id);
		}
	}
}

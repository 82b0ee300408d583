/*
 * Handles two global UI events: a drill-down request into a loyalty-action combo group goes to the
 * combo menu model, and a combo selection is raised again as a combo-selected event with the combo
 * specification and program id.
 */
using System;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers
{
	internal sealed class ComboMenuController : Controller
	{
		private readonly IComboMenuModel comboMenu;

		public ComboMenuController(IComboMenuModel comboMenu)
		{
			if (comboMenu == null) throw new ArgumentNullException(nameof(comboMenu));

			this.comboMenu = comboMenu;

			Common.Ui.MvcFramework.Events.DrillDownInLoyaltyActionComboGroup += DrillDownInLoyaltyActionComboGroup;
			Common.Ui.MvcFramework.Events.LoyaltyActionComboSelected += Events_LoyaltyActionComboSelected;
		}

		private void DrillDownInLoyaltyActionComboGroup(object sender, ModelEventArgs<ILoyaltyActionGroupModel> modelEventArgs)
		{
			var group = modelEventArgs.Model;

			// A group with no children is ignored, so the menu never drills into an empty level.
			if (group.Children.Count == 0)
				return;

			comboMenu.DrillDown(group);
		}

		private void Events_LoyaltyActionComboSelected(object sender, ModelEventArgs<IActionCreateComboModel> modelEventArgs)
		{
			var activateCombo = modelEventArgs.Model;

			Common.Ui.MvcFramework.Events.OnComboSelected(sender, (activateCombo.ComboSpecification, activateCombo.ProgramId));
		}
	}
}

/*
 * Edits an inventory item's amount in a popup, with optional scale weighing and container choice.
 * Static UI events call into the model, and AcceptDialog validates the amount against the
 * container before closing with a ContainerMeasurementInfo. In scales-compatible mode the weight
 * is read at construction, and again after a mode switch if no scale weight is held.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Exceptions;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class InventoryItemAmountEditController : PopupController
    {
        private readonly IInventoryItemAmountEditModel model;

        public InventoryItemAmountEditController(IInventoryItemAmountEditModel model, IPopup popup) : base(popup)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));

            this.model = model;

            // Each static UI event is routed through a lambda into a private handler that updates
            // the model or closes the dialog.
            Common.Ui.MvcFramework.Events.AmountEditOk += (s, e) => OnAmountEditOk();
            Common.Ui.MvcFramework.Events.AmountEditPredefinedWeightSelected += (s, e) => Events_SetInputValue(e.Model);
            Common.Ui.MvcFramework.Events.AmountEditSelectContainer += (s, e) => Events_SelectContainer();
            Common.Ui.MvcFramework.Events.AmountEditDefaultContainerSelected += (s, e) => Events_SetDefaultContainer();
            Common.Ui.MvcFramework.Events.AmountEditUpdateWeight += (s, e) => UpdateWeight();
            Common.Ui.MvcFramework.Events.SwitchInventoryMode += (s, e) => Events_SwitchInventoryMode(e.Model);

            // An initial reading is taken so a scales-compatible model opens with a weight already
            // filled in.
            if (model.IsScalesCompatibleMode)
                UpdateWeight();
        }

        /// <summary>
        /// A predefined weight sets the input and accepts at once, so the container checks in
        /// AcceptDialog still apply to it.
        /// </summary>
        private void Events_SetInputValue(decimal value)
        {
            model.InputValue.SetValue(value);
            AcceptDialog();
        }

        private void Events_SwitchInventoryMode(InventoryMode inventoryMode)
        {
            model.SwitchInventoryMode(inventoryMode);

            // Skips re-weighing when a scale weight is already held, so switching modes keeps the
            // existing reading.
            if (model.IsScalesCompatibleMode && !model.HasWeightFromScales)
                UpdateWeight();
        }

        private void OnAmountEditOk()
        {
            AcceptDialog();
        }

        private void UpdateWeight()
        {
            // Without a configured scale the method returns silently and the model's weight is
            // unchanged.
            if (Controller.Services.LocalDevices.Scale == null) return;
            try
            {
                var weight = ViewManager.ExecuteWithProgressBar(
                    () => Controller.Services.LocalDevices.MeasureWeight(Controller.Services.LocalDevices.Scale),
                    OrderScreenLocalResources.WeightUpdateMessage);

                // A negative reading counts as no weight. For example, -0.1 resets the scale
                // weight, while 0 is stored as a valid weight.
                if (weight < decimal.Zero)
                    model.ResetWeightFromScales();
                else
                    model.SetWeightFromScales(weight);
            }
            catch (ScaleException e)
            {
                // A ScaleException is shown to the user and the scale weight is reset; other
                // exception types propagate.
                MessageBox.ShowError(e.Message);
                model.ResetWeightFromScales();
            }
        }

        private void Events_SelectContainer()
        {
            // The chooser needs at least one container, so an empty list throws instead of opening
            // an empty popup.
            if (model.Containers.Count < 1)
                throw new InvalidOperationException();

            using (var chooser = Controller.ModelFactory.GetChooser(model.Containers.OrderBy(c => c.Name), c => c.Name))
            {
                // Preselection happens only when the current container is the product's
                // measuring-unit container. Single throws unless exactly one chooser item equals
                // it.
                if (model.CurrentContainer.Equals(model.Product.MeasuringUnitContainer))
                    chooser.SelectedItem = chooser.Items.Single(item => model.CurrentContainer.Equals(item.Object));

                var result = ViewManager.ShowChooserPopup(chooser, OrderScreenLocalResources.ChooseContainerTitle);

                // A result with no value means the chooser was cancelled, and the current
                // container is left unchanged.
                if (!result.HasValue)
                    return;

                model.SetCurrentContainer(result.Value);
            }
        }

        private void Events_SetDefaultContainer()
        {
            if (model.DefaultContainer == null)
                throw new InvalidOperationException("Cannot set null default container.");

            model.SetCurrentContainer(model.DefaultContainer);
        }

        private void AcceptDialog()
        {
            // In ContainerWeighting mode the entered amount includes the container. Example: a container
            // weighing 0.5 with a gross of 3 accepts entries from 0.5 to 3.
            if (model.Mode == InventoryMode.ContainerWeighting)
            {
                // Both comparisons are strict, so an entry equal to the container weight or to its
                // gross passes. An entry of 0.4 with a 0.5 container is rejected.
                if (model.CurrentContainer.Weight > model.InputValue.DecimalValue)
                {
                    MessageBox.ShowOk(OrderScreenLocalResources.ContainerWeightIsGreaterThanCurrentAmount, OrderScreenLocalResources.InvalidContainerSelectedMessageCaption);
                    return;
                }

                // Implicit containers skip the gross limit, so only the weight floor applies to
                // them.
                if (!model.CurrentContainer.IsImplicit && model.CurrentContainer.Gross < model.InputValue.DecimalValue)
                {
                    MessageBox.ShowOk(OrderScreenLocalResources.ContainerGrossIsLessThanCurrentAmount, OrderScreenLocalResources.InvalidContainerSelectedMessageCaption);
                    return;
                }
            }

            // The popup result carries the container, mode and entered value, in every mode
            // including ones that skip the checks above.
            ClosePopup(new ContainerMeasurementInfo(model.CurrentContainer, model.Mode, model.InputValue.DecimalValue));
        }
    }
}

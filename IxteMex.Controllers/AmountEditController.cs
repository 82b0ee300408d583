/*
 * Edits a dish amount in a popup. When a scale is present, the weight is read when the popup opens
 * and on request. An amount entered through OK or a predefined weight is checked against the
 * model's limits and barcode capacity before the popup closes with Ok and model.Result set to
 * true. Containers chosen from a list or the default one are checked against the amount; picking
 * the current container again clears it. A barcode-label toggle either stores a config default or
 * turns label printing on.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер диалога ввода количества блюда
    /// </summary>
    internal sealed class AmountEditController : PopupController
    {
        #region CONSTRUCTORS

        public AmountEditController(IAmountEditModel model, IPopup popup) : base(popup)
        {
            if (model == null) throw new ArgumentNullException("model");
            
            this.model = model;
            
            Events.AmountEditUpdateWeight += delegate { UpdateWeight(); };
            Events.AmountEditOk += OnAmountEditOk;
            Events.AmountEditSelectContainer += OnSelectContainer;
            Events.AmountEditDefaultContainerSelected += OnDefaultContainerSelected;
            Events.AmountEditPredefinedWeightSelected += OnPredefinedWeightSelected;
            Events.PrintBarcodeLabelClick += Events_PrintBarcodeLabelClick;
            
            // The weight is read once when the popup opens; later reads come through the
            // AmountEditUpdateWeight event.
            UpdateWeight();
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Reads and writes go straight to model.InputValue, so every amount check sees the value
        /// currently shown in the input.
        /// </summary>
        private decimal Amount
        {
            get
            { 
                return model.InputValue.DecimalValue; 
            }
            set
            {
                model.InputValue.SetValue(value);
            }
        }

        #endregion

        #region METHODS

        private void Events_PrintBarcodeLabelClick(object sender, RoutedEventArgs e)
        {
            // Calling this handler when label printing is not allowed is treated as a programming
            // error.
            if (!model.CanPrintBarcodeLabel)
                throw new InvalidOperationException();

            // If printing is already required or can be disabled, this saves the current flag as
            // the config default for weighing. Otherwise it turns printing on, but only when the
            // model is valid for a barcode.
            if (model.PrintBarcodeLabelRequired || model.CanDisablePrintBarcodeLabel)
            {
                Services.Config.PrintBarcodeLabelOnWeighting = model.PrintBarcodeLabelRequired;
            }
            else
            {
                if (!model.IsValidForBarcode)
                {
                    MessageBox.ShowError(OrderScreenLocalResources.BarcodeDishNumberWarning);
                    return;
                }
                model.PrintBarcodeLabelRequired = true;
            }
        }

        private void UpdateWeight()
        {
            // Scale reading is skipped when there is no scale, when input is in Custom mode, or
            // when the dish is not sold by balance.
            if (Services.LocalDevices.Scale == null || model.InputValue.Mode == NumberValueInputModelMode.Custom ||
                !model.UseBalanceForSell)
            {
                return;
            }

            // Stops a second read from starting while the progress bar is still waiting on the
            // scale.
            if (weightQueryStarted)
            {
                return;
            }

            weightQueryStarted = true;

            var weight = ViewManager.ExecuteWithProgressBar(() =>
                {
                    try
                    {
                        return
                            Services.LocalDevices.MeasureWeight(Services.LocalDevices.Scale);
                    }
                    catch (ScaleException exception)
                    {
                        UiDispatcher.Execute(() => MessageBox.ShowError(exception.Message));
                        return 0;
                    }
                },
                                                                OrderScreenLocalResources.WeightUpdateMessage);

            weightQueryStarted = false;
            
            if (weight <= 0)
            {
                return;
            }

            // The gross weight must be greater than the selected container's weight. For example,
            // 0.3 on the scale with a 0.5 container is rejected.
            if (model.CurrentContainer != null
                && weight - model.CurrentContainer.Weight <= 0)
            {
                MessageBox.ShowOk(OrderScreenLocalResources.ContainerWeightIsGreaterThanCurrentAmount, OrderScreenLocalResources.InvalidContainerSelectedMessageCaption);
                return;
            }

            // For example, a reading of 1000.2 is above 999.999: it is logged, a timed warning is
            // added, and Amount keeps its old value.
            if (weight > MaximumWeight)
            {
                Log.WarnFormat("Invalid product weight {0} - weight is greater than {1}", weight, MaximumWeight);
                Services.Messages.AddWarningMessage(
                    string.Format(CultureInfo.CurrentCulture, OrderScreenLocalResources.InvalidProductWeight, MaximumWeight), "velvoBex",
                    CommonConstants.RemoveWarningMessagesInterval);
                return;
            }

            // The raw scale weight is stored; the container weight is not subtracted here.
            Amount = weight;
        }

        private void OnAmountEditOk(object sender, EventArgs e)
        {
            // A negative amount throws, rather than showing a message like the limit checks do.
            if (Amount < 0)
            {
                throw new InvalidOperationException("Dish amount cannot be negative.");
            }
            
            if (!ValidateCurrentAmount())
            {
                return;
            }

            model.Result = true;

            ClosePopup(Common.MessageBox.DialogResult.Ok);
        }

        private void OnSelectContainer(object sender, RoutedEventArgs e)
        {
            // Opening the chooser without any containers is treated as a programming error.
            if (model.Containers.Count < 1)
            {
                throw new InvalidOperationException();
            }
            
            using (var chooserContainerModel = Controller.ModelFactory.GetChooser(model.Containers.OrderBy(c => c.Name), c => c.Name, 3))
            {
                if (model.CurrentContainer != null)
                {
                    // Preselects the current container; Single throws unless exactly one chooser
                    // item equals it.
                    chooserContainerModel.SelectedItem = chooserContainerModel.Items.Single(item => Equals(item.Object, model.CurrentContainer));
                }

                var selectedContainer = ViewManager.ShowChooserPopup(chooserContainerModel, OrderScreenLocalResources.ChooseContainerTitle);
                // Cancelling the chooser leaves the current container unchanged.
                if (selectedContainer.HasValue)
                {
                    SelectContainer(selectedContainer.Value);
                }
            }
        }

        private void OnDefaultContainerSelected(object sender, RoutedEventArgs e)
        {
            var defaultContainer = model.DefaultContainer;
            if (defaultContainer == null)
            {
                throw new InvalidOperationException();
            }

            SelectContainer(defaultContainer);
        }

        private void OnPredefinedWeightSelected(object sender, ModelEventArgs<decimal> e)
        {
            // Predefined weights must be positive; the permission check happens before the amount
            // changes.
            if (e.Model <= 0)
                throw new ArgumentOutOfRangeException("e", e.Model, "Dish amount must be greater than zero");

            // If permission is refused, the popup stays open and the amount is unchanged.
            if (!model.InputValue.ConfirmPermission())
                return;

            Amount = e.Model;

            if (!ValidateCurrentAmount())
            {
                return;
            }

            model.Result = true;

            ClosePopup(Common.MessageBox.DialogResult.Ok);
        }

        /// <summary>
        /// Returns false after showing a message for the first failure among the maximum, the
        /// minimum, and, when a label is required, the barcode capacity.
        /// </summary>
        private bool ValidateCurrentAmount()
        {
            if (Amount > model.MaximumAmount)
            {
                MessageBox.ShowOk(
                    string.Format(CultureInfo.CurrentCulture, OrderScreenLocalResources.MaximumQuantityExceededMessageFormat,
                                  Amount, model.MaximumAmount), OrderScreenLocalResources.MaximumQuantityExceededTitle);
                return false;
            }

            if (Amount < model.MinimumAmount)
            {
                MessageBox.ShowOk(
                    string.Format(CultureInfo.CurrentCulture, OrderScreenLocalResources.MinimumQuantityExceededMessageFormat,
                                  Amount, model.MinimumAmount), OrderScreenLocalResources.MinimumQuantityExceededTitle);
                return false;
            }

            if (model.PrintBarcodeLabelRequired)
            {
                var needDecimalEncode = false;
                // Weighed dishes always need decimal encoding. Otherwise only fractional amounts
                // do: 3 gives false and 2.5 gives true.
                if (model.UseBalanceForSell)
                {
                    needDecimalEncode = true;
                }
                else
                {
                    //Необходимо проверить, сможем ли мы закодировать количество или оно вообще не дробное
                    //Позволяем закодировать в штрихкод только количество с б.ч. дробной частью не более нуля
                    needDecimalEncode = Amount == Math.Round(Amount) ? false : true;
                }

                // The capacity depends on the configured barcode format (Code128 or EAN-13) and on
                // whether decimals must be encoded.
                decimal maxAmount = Services.Config.CafeSetup.Instance.UseEan128 ?
                   BarcodeCode128.GetMaxAmount(needDecimalEncode) :
                   BarcodeEan13.GetMaxAmount(needDecimalEncode);
                if (Amount > maxAmount)
                {
                    MessageBox.ShowOk(
                    string.Format(CultureInfo.CurrentCulture, OrderScreenLocalResources.BarcodeExceededMessageFormat,
                                  Amount, maxAmount), OrderScreenLocalResources.MaximumQuantityExceededTitle);
                    return false;
                }
            }

            return true;
        }

        private void SelectContainer(IContainer container)
        {
            var currentContainer = model.CurrentContainer;

            // Choosing the current container again clears it, so the container works as a toggle.
            var selectedContainer = Equals(currentContainer, container) ? null : container;
            // The check adds back the old container's weight. For example, Amount 1.0, old
            // container 0.2 and new container 1.5 give 1.0 - 1.5 + 0.2 = -0.3, so the change is
            // rejected.
            if (selectedContainer != null
                && Amount - selectedContainer.Weight + (currentContainer?.Weight ?? 0) <= 0)
            {
                MessageBox.ShowOk(OrderScreenLocalResources.ContainerWeightIsGreaterThanCurrentAmount, OrderScreenLocalResources.InvalidContainerSelectedMessageCaption);
                return;
            }
            
            model.CurrentContainer = selectedContainer;
        }

        #endregion

        #region FIELDS

        /// <summary>
        /// Upper limit for a scale reading. Larger readings are reported and discarded in
        /// UpdateWeight.
        /// </summary>
        private const decimal MaximumWeight = 999.999m;

        private readonly IAmountEditModel model;
        /// <summary>
        /// Set only while a scale read is in progress inside UpdateWeight.
        /// </summary>
        private bool weightQueryStarted;

        #endregion
    }
}

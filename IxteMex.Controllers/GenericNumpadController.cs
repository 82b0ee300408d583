/*
 * Closes an amount popup in one of two ways. A selected amount is checked against the optional min
 * and max limits, stored as an int with ShowNumpad false and returned as Ok. The numpad button
 * also returns Ok, but with ShowNumpad true, so callers can tell the two apart by that flag.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common.Validation;
using IxteMex.Common;

namespace IxteMex.Controllers
{
    internal sealed class GenericNumpadController : PopupController
    {
        private readonly IGenericNumpadModel model;

        public GenericNumpadController(IGenericNumpadModel model, IPopup popup) : base(popup)
        {
            this.model = model;
            Events.GenericNumpadAmountSelected += Events_GenericNumpadAmountSelected;
            Events.ShowGenericNumpadClick += Events_ShowGenericNumpadClick;
        }

        private bool ValidateCurrentQuantity(decimal amount)
        {
            // A null limit skips its check; a custom message template is used when set, otherwise
            // the common one, with the limit inserted as the format argument.
            if (model.MinValue != null && amount < model.MinValue)
            {
                MessageBox.ShowOk(
                    string.Format(model.MinValueValidationContentTemplate ?? CommonUILocalResources.MinimumCommonCountMessageTemplate,
                        model.MinValue),
                    model.ValidationTitle);
                return false;
            }

            if (model.MaxValue != null && amount > model.MaxValue)
            {
                MessageBox.ShowOk(
                    string.Format(model.MaxValueValidationContentTemplate ?? CommonUILocalResources.MaximumCommonCountMessageTemplate, 
                        model.MaxValue),
                    model.ValidationTitle);
                return false;
            }

            return true;
        }

        private void Events_ShowGenericNumpadClick(object sender, RoutedEventArgs e)
        {
            model.ShowNumpad = true;
            ClosePopup(Common.MessageBox.DialogResult.Ok);
        }

        private void Events_GenericNumpadAmountSelected(object sender, ModelEventArgs<decimal> e)
        {
            if (!ValidateCurrentQuantity(e.Model))
            {
                return;
            }
            // The explicit cast drops the fraction toward zero, so 2.7 is stored as 2, and a value
            // outside the int range throws OverflowException.
            model.AmountSelected = (int)e.Model;
            model.ShowNumpad = false;
            ClosePopup(Common.MessageBox.DialogResult.Ok);
        }
    }
}

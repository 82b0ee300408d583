/*
 * Moves the settings wizard model backward and forward in response to the wizard's previous and
 * next step events; the stepping itself is left to the model's MoveToPreviousStep and
 * MoveToNextStep.
 */
using System;
using System.Windows;
using IxteMex.Api;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using IxteMex.Controllers.Core;

namespace IxteMex.Controllers.Settings
{
    internal sealed class SettingsWizardController : Controller
    {
        private readonly ISettingsWizardModel model;

        public SettingsWizardController(ISettingsWizardModel model)
        {
            if (model == null) throw new ArgumentNullException("model");

            this.model = model;

            Events.SettingsWizardNextStep += SettingsWizardNextStep;
            Events.SettingsWizardPreviousStep += SettingsWizardPreviousStep;
        }

        private void SettingsWizardPreviousStep(object sender, RoutedEventArgs e)
        {
            model.MoveToPreviousStep();
        }

        private void SettingsWizardNextStep(object sender, RoutedEventArgs e)
        {
            model.MoveToNextStep();
        }

        protected override void DisposeCore()
        {
            // Clears the model's current step before the base disposal runs, so the model no
            // longer points at a step once this controller is gone.
            model.CurrentStep = null;

            base.DisposeCore();
        }
    }
}

/*
 * Drives a multi-step settings wizard over a list of step states. It listens to each step model's
 * IsValidChanged, so a validity change recomputes IsReady, which steps are enabled, and the
 * Next/Previous flags. Changing CurrentStep calls OnLeaveStep on the old step and OnEnterStep on
 * the new one before refreshing the flags. MoveToNextStep and MoveToPreviousStep check those flags
 * and throw InvalidOperationException when the move is not allowed, and disposal removes the
 * handlers the constructor added.
 */
namespace IxteMex.Model.Settings
{
  #region Using directives

  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
  using Brarovo.Framework;

  #endregion

  internal sealed class SettingsWizardModel : DisposableModelBase<SettingsWizardModel>, ISettingsWizardModel
  {
    public static readonly DependencyProperty TitleProperty = Register<String>(o => o.Title);

    public String Title
    {
      get { return (String) GetValue(TitleProperty); }
      set { SetValue(TitleProperty, value); }
    }

    private static readonly DependencyPropertyKey StepsPropertyKey = RegisterReadOnly((SettingsWizardModel o) => o.Steps);
    public static readonly DependencyProperty StepsProperty = StepsPropertyKey.DependencyProperty;

    public List<ISettingsStepState> Steps
    {
      get { return (List<ISettingsStepState>) GetValue(StepsProperty); }
      private set { SetValue(StepsPropertyKey, value); }
    }

    public static readonly DependencyProperty CurrentStepProperty = Register((SettingsWizardModel o) => o.CurrentStep,
      (self, e) => self.CurrentStepChanged(e));

    public ISettingsStepState CurrentStep
    {
      get { return (ISettingsStepState) GetValue(CurrentStepProperty); }
      set { SetValue(CurrentStepProperty, value); }
    }

    private static readonly DependencyPropertyKey CanGoNextPropertyKey = RegisterReadOnly((SettingsWizardModel o) => o.CanGoNext);
    public static readonly DependencyProperty CanGoNextProperty = CanGoNextPropertyKey.DependencyProperty;

    public Boolean CanGoNext
    {
      get { return (Boolean) GetValue(CanGoNextProperty); }
      private set { SetValue(CanGoNextPropertyKey, value); }
    }

    private static readonly DependencyPropertyKey CanGoPreviousPropertyKey = RegisterReadOnly((SettingsWizardModel o) => o.CanGoPrevious);
    public static readonly DependencyProperty CanGoPreviousProperty = CanGoPreviousPropertyKey.DependencyProperty;

    public Boolean CanGoPrevious
    {
      get { return (Boolean) GetValue(CanGoPreviousProperty); }
      private set { SetValue(CanGoPreviousPropertyKey, value); }
    }

    private static readonly DependencyPropertyKey IsReadyPropertyKey = RegisterReadOnly((SettingsWizardModel o) => o.IsReady);
    public static readonly DependencyProperty IsReadyProperty = IsReadyPropertyKey.DependencyProperty;

    public Boolean IsReady
    {
      get { return (Boolean) GetValue(IsReadyProperty); }
      private set { SetValue(IsReadyPropertyKey, value); }
    }

    public Boolean CanCancelSettings { get; }

    public SettingsWizardModel(List<ISettingsStepState> steps, Boolean canCancelSettings)
    {
      if (steps == null)
      {
        throw new ArgumentNullException(nameof(steps));
      }

      CanCancelSettings = canCancelSettings;
      // Steps must be assigned before subscribing and before UpdateIsReady, which reads it. The
      // constructor does not set CurrentStep.
      Steps = steps;

      foreach (var step in Steps)
      {
        step.Model.IsValidChanged += StepModelIsValidChanged;
      }

      UpdateIsReady();
    }

    protected override void DisposeCore()
    {
      // Unsubscribes from the same steps the constructor subscribed to, so the step models no
      // longer hold a delegate referencing this wizard.
      foreach (var step in Steps)
      {
        step.Model.IsValidChanged -= StepModelIsValidChanged;
      }

      base.DisposeCore();
    }

    private int CurrentStepIndex
    {
      // Returns -1 when CurrentStep is not an element of Steps, which includes null unless Steps
      // contains a null.
      get { return Steps.IndexOf(CurrentStep); }
    }

    private Boolean IsInFirstStep
    {
      get { return CurrentStepIndex == 0; }
    }

    private Boolean IsInLastStep
    {
      get { return Steps.Count > 0 && CurrentStepIndex == Steps.Count - 1; }
    }

    private void CurrentStepChanged(DpChangedEventArgs<ISettingsStepState> args)
    {
      if (args.OldValue != null)
      {
        args.OldValue.OnLeaveStep();
      }

      if (args.NewValue != null)
      {
        args.NewValue.OnEnterStep();
      }

      UpdateNextPrevious();
    }

    private void UpdateNextPrevious()
    {
      // The first two lines give provisional values. Index -1 then clears both, and away from the
      // last step CanGoNext narrows to whether the next step is enabled. Example: three steps,
      // current index 1 and step 2 disabled give CanGoPrevious true and CanGoNext false.
      CanGoPrevious = Steps.Count > 0 && !IsInFirstStep;
      CanGoNext = Steps.Count > 0 && !IsInLastStep;

      if (CurrentStepIndex == -1)
      {
        CanGoPrevious = CanGoNext = false;
        return;
      }

      if (IsInLastStep)
      {
        return;
      }

      var nextStep = Steps[CurrentStepIndex + 1].Model;
      CanGoNext = nextStep.IsEnabled;
    }

    private void StepModelIsValidChanged(Object sender, EventArgs e)
    {
      UpdateIsReady();
    }

    private void UpdateIsReady()
    {
      // All returns true for an empty Steps list, so a wizard with no steps reports IsReady.
      IsReady = Steps.All(s => s.Model.IsValid);

      // Steps up to and including the first invalid one are enabled and later ones are disabled.
      // Example: validity [true, false, true] gives index 1, which enables steps 0 and 1 and
      // disables step 2. With all steps valid, the index becomes Count and every step is enabled.
      var firstInvalidStepIndex = Steps.FindIndex(s => !s.Model.IsValid);
      firstInvalidStepIndex = firstInvalidStepIndex == -1 ? Steps.Count : firstInvalidStepIndex;

      for (var i = 0; i < Steps.Count; i++)
      {
        Steps[i].Model.IsEnabled = i <= firstInvalidStepIndex;
      }

      // Enabling can change whether the next step is reachable, so the flags are recomputed last.
      UpdateNextPrevious();
    }
    public void MoveToNextStep()
    {
      if(!CanGoNext)
      {
        throw new InvalidOperationException();
      }

      if(CurrentStep == null && Steps.Count == 0)
      {
        throw new InvalidOperationException();
      }

      if(CurrentStep == null)
      {
        MoveToFirstStep();
        return;
      }

      var stepIndex = CurrentStepIndex;
      if(stepIndex == -1)
      {
        throw new InvalidOperationException("CurrentStep not from Steps list");
      }

      if(IsInLastStep)
      {
        throw new InvalidOperationException("Can not move next on last step");
      }

      // Setting CurrentStep fires CurrentStepChanged, which runs the leave/enter hooks and
      // refreshes the flags.
      CurrentStep = Steps[stepIndex + 1];
    }

    private void MoveToFirstStep()
    {
      if(Steps.Count == 0)
      {
        throw new InvalidOperationException();
      }
      CurrentStep = Steps[0];
    }

    public void MoveToPreviousStep()
    {
      if(!CanGoPrevious)
      {
        throw new InvalidOperationException();
      }

      if(CurrentStep == null)
      {
        throw new InvalidOperationException();
      }

      var stepIndex = CurrentStepIndex;
      if(stepIndex == -1)
      {
        throw new InvalidOperationException("CurrentStep not from Steps list");
      }

      if(IsInFirstStep)
      {
        throw new InvalidOperationException("Can not move previous on first step");
      }

      // Takes the same path as MoveToNextStep: the change callback handles the step hooks and the
      // flags.
      CurrentStep = Steps[stepIndex - 1];
    }
  }
}

/*
 * Collects the details of an original receipt that a fiscal refund refers to, and keeps a
 * read-only validity flag for each detail. One static tracker is built once. It pairs each flag
 * with the function that computes it and the properties it is listed against, and each instance
 * starts that tracker in its constructor. IsValidInput is listed against the six field flags
 * rather than the raw inputs, so it is derived from them. All flags are registered with a default
 * of false, so a new model reports invalid input until values arrive.
 */
namespace IxteMex.Model
{
  using System;
  using System.Linq;
  using System.Windows;

  using Brarovo.Framework.Common.ObjectPaths;
  using IxteMex.Common.Ui.DependencyTracking;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

  /// <summary>
  /// Input for an original receipt before a fiscal refund; every field has its own validity flag
  /// and IsValidInput is true only when all of them are.
  /// </summary>
  internal class KzRefundChequeInfoModel : DisposableModelBase<KzRefundChequeInfoModel>, IKzRefundChequeInfoModel
  {
    /// <summary>
    /// Shared by every instance. The private property keys are passed to this tracker and to no
    /// other code, so the flags cannot be written from outside the class.
    /// </summary>
    private static readonly DependenciesTracker<KzRefundChequeInfoModel> Tracker;

    /// <summary>
    /// Static field initializers, including the property and key registrations below, run before
    /// this body, so every key passed here is already set.
    /// </summary>
    static KzRefundChequeInfoModel()
    {
      Tracker = new DependenciesTracker<KzRefundChequeInfoModel>()
      .AddDependency(IsValidOfflinePropertyKey, c => c.Offline.HasValue, OfflineProperty)
      .AddDependency(IsValidFiscalSignPropertyKey, c => IsNumber(c.FiscalSign) && Int64.TryParse(c.FiscalSign, out _), FiscalSignProperty)
      .AddDependency(IsValidRegistrationNumberPropertyKey, c => IsNumber(c.RegistrationNumber), RegistrationNumberProperty)
      .AddDependency(IsValidDatePropertyKey, c => c.Date.HasValue && c.Date.Value <= DateTime.Today, DateProperty)
      .AddDependency(IsValidTimeOfDayPropertyKey, ValidateTimeOfDay, DateProperty, TimeOfDayProperty)
      .AddDependency(IsValidSumPropertyKey, c => c.Sum.HasValue, SumProperty)
      .AddDependency(IsValidInputPropertyKey, c => c.IsValidOffline && c.IsValidFiscalSign && c.IsValidRegistrationNumber && c.IsValidDate && c.IsValidTimeOfDay && c.IsValidSum, IsValidOfflineProperty,
        IsValidFiscalSignProperty, IsValidRegistrationNumberProperty, IsValidDateProperty, IsValidTimeOfDayProperty, IsValidSumProperty);
    }

    public KzRefundChequeInfoModel()
    {
      StartTracking(Tracker);
    }

    /// <summary>
    /// Rejects a missing date or time, a future date, and on today a time later than now. For
    /// example, at 14:00 today, 13:59 passes and 14:01 fails, while 23:00 yesterday passes.
    /// </summary>
    private static bool ValidateTimeOfDay(KzRefundChequeInfoModel c)
    {
      if (!c.Date.HasValue || !c.TimeOfDay.HasValue)
        return false;
      // Read once so the date check and the time check compare against the same instant.
      var now = DateTime.Now;
      if (c.Date.Value > now.Date)
        return false;
      // On a past day the time of day is not compared. On today, the date plus the time must not
      // be later than now.
      return c.Date.Value != now.Date || c.Date.Value + c.TimeOfDay.Value <= now;
    }

    /// <summary>
    /// Char.IsDigit also accepts non-ASCII decimal digits, which Int64.TryParse may then reject.
    /// </summary>
    private static bool IsNumber(string text) => !string.IsNullOrWhiteSpace(text) && text.All(Char.IsDigit);

    #region Dependency Properties

    /// <summary>
    /// Null means no choice has been made yet; either true or false makes IsValidOffline true.
    /// </summary>
    public bool? Offline
    {
      get => (bool?)GetValue(OfflineProperty);
      set => SetValue(OfflineProperty, value);
    }

    public string FiscalSign
    {
      get => (string)GetValue(FiscalSignProperty);
      set => SetValue(FiscalSignProperty, value);
    }

    public string RegistrationNumber
    {
      get => (string)GetValue(RegistrationNumberProperty);
      set => SetValue(RegistrationNumberProperty, value);
    }

    public DateTime? Date
    {
      get => (DateTime?)GetValue(DateProperty);
      set => SetValue(DateProperty, value);
    }

    public TimeSpan? TimeOfDay
    {
      get => (TimeSpan?)GetValue(TimeOfDayProperty);
      set => SetValue(TimeOfDayProperty, value);
    }

    public decimal? Sum
    {
      get => (decimal?)GetValue(SumProperty);
      set => SetValue(SumProperty, value);
    }

    public bool ProgressBarVisible
    {
      get => (bool)GetValue(ProgressBarVisibleProperty);
      set => base.SetValue(ProgressBarVisibleProperty, value);
    }

    /// <summary>
    /// These flag wrappers have no setter, so their values come only through the private keys
    /// handed to the tracker.
    /// </summary>
    public bool IsValidOffline => (bool)GetValue(IsValidOfflineProperty);

    public bool IsValidFiscalSign => (bool)GetValue(IsValidFiscalSignProperty);

    public bool IsValidRegistrationNumber => (bool)GetValue(IsValidRegistrationNumberProperty);

    public bool IsValidDate => (bool)GetValue(IsValidDateProperty);

    public bool IsValidTimeOfDay => (bool)GetValue(IsValidTimeOfDayProperty);

    public bool IsValidSum => (bool)GetValue(IsValidSumProperty);

    public bool IsValidInput => (bool)GetValue(IsValidInputProperty);

    public static readonly DependencyProperty OfflineProperty = Register<bool?>(o => o.Offline);
    public static readonly DependencyProperty FiscalSignProperty = Register<string>(o => o.FiscalSign);
    public static readonly DependencyProperty RegistrationNumberProperty = Register<string>(o => o.RegistrationNumber);
    public static readonly DependencyProperty DateProperty = Register<DateTime?>(o => o.Date);
    public static readonly DependencyProperty TimeOfDayProperty = Register<TimeSpan?>(o => o.TimeOfDay);
    public static readonly DependencyProperty SumProperty = Register<decimal?>(o => o.Sum);

    /// <summary>
    /// Not listed in any tracker dependency, so it has no effect on validity.
    /// </summary>
    public static readonly DependencyProperty ProgressBarVisibleProperty = Register<bool>(o => o.ProgressBarVisible, false);

    private static readonly DependencyPropertyKey IsValidOfflinePropertyKey = RegisterReadOnly<bool>(o => o.IsValidOffline, false);
    public static readonly DependencyProperty IsValidOfflineProperty = IsValidOfflinePropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey IsValidFiscalSignPropertyKey = RegisterReadOnly<bool>(o => o.IsValidFiscalSign, false);
    public static readonly DependencyProperty IsValidFiscalSignProperty = IsValidFiscalSignPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey IsValidRegistrationNumberPropertyKey = RegisterReadOnly<bool>(o => o.IsValidRegistrationNumber, false);
    public static readonly DependencyProperty IsValidRegistrationNumberProperty = IsValidRegistrationNumberPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey IsValidDatePropertyKey = RegisterReadOnly<bool>(o => o.IsValidDate, false);
    public static readonly DependencyProperty IsValidDateProperty = IsValidDatePropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey IsValidTimeOfDayPropertyKey = RegisterReadOnly<bool>(o => o.IsValidTimeOfDay, false);
    public static readonly DependencyProperty IsValidTimeOfDayProperty = IsValidTimeOfDayPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey IsValidSumPropertyKey = RegisterReadOnly<bool>(o => o.IsValidSum, false);
    public static readonly DependencyProperty IsValidSumProperty = IsValidSumPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly<bool>(o => o.IsValidInput, false);
    public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

    #endregion
  }
}

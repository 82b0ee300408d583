/*
 * Edits a report's begin/end interval as one wizard step. Load copies the two dates from the
 * settings entity and Save writes them back. Change callbacks on Begin and End keep Begin no later
 * than End. The needTime flag, fixed at construction, sets the time column width and decides
 * whether that correction keeps exact times or snaps to whole days.
 */
namespace IxteMex.Model.Settings
{
  #region

  using System;
  using System.Windows;
  using Brarovo.CashServer.Services.Data.ReportSettings.Interfaces;
  using Brarovo.Framework;
  using IxteMex.Common.Ui.MvcFramework;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
  using IxteMex.Localization.Resources;

  #endregion

  internal sealed class TimeIntervalSettingsStepModel : SettingsStepModelBase<TimeIntervalSettingsStepModel, IIntervalReportSettings>,
                                                        ITimeIntervalSettingsStepModel
  {
    public static readonly DependencyProperty BeginProperty = Register((TimeIntervalSettingsStepModel m) => m.Begin, BeginPropertyChangedCallback);

    public DateTime Begin
    {
      get { return (DateTime) GetValue(BeginProperty); }
      set { SetValue(BeginProperty, value); }
    }

    public DateTime End
    {
      get { return (DateTime) GetValue(EndProperty); }
      set { SetValue(EndProperty, value); }
    }

    private readonly Boolean needTime;

    public TimeIntervalSettingsStepModel(Boolean needTime)
      : base(ReportLocalResources.Period, ReportLocalResources.SpecifyPeriod)
    {
      this.needTime = needTime;
      // Double.MaxValue leaves the time column unbounded, while 0 gives it zero width when only
      // dates are needed.
      TimeColumnMaxWidth = needTime ? Double.MaxValue : 0;
    }

    public static readonly DependencyProperty EndProperty = Register((TimeIntervalSettingsStepModel m) => m.End, EndPropertyChangedCallback);

    private static void BeginPropertyChangedCallback(TimeIntervalSettingsStepModel model, DpChangedEventArgs<DateTime> args)
    {
      // Moving Begin past End pulls End forward. With needTime, End becomes equal to Begin.
      // Otherwise End is Begin plus a day minus a second, so Begin at 00:00 on day D gives End
      // 23:59:59 on D. The End callback that follows finds End not earlier than Begin and does
      // nothing.
      if (model.Begin > model.End)
      {
        model.End = model.needTime ? model.Begin : model.Begin.AddDays(1).AddSeconds(-1);
      }
    }

    private static void EndPropertyChangedCallback(TimeIntervalSettingsStepModel model, DpChangedEventArgs<DateTime> args)
    {
      // Mirrors the Begin rule: without needTime, End at 23:59:59 on day D gives Begin 00:00:00 on
      // D.
      if (model.End < model.Begin)
      {
        model.Begin = model.needTime ? model.End : model.End.AddDays(-1).AddSeconds(1);
      }
    }

    protected override void Load(IIntervalReportSettings entity)
    {
      // Begin is assigned first, so if it exceeds the old End, the callback moves End before the
      // entity's End replaces it. An entity End earlier than its Begin then moves Begin.
      Begin = entity.DateBegin;
      End = entity.DateEnd;
    }

    protected override void Save(IIntervalReportSettings entity)
    {
      entity.DateBegin = Begin;
      entity.DateEnd = End;
    }

    public static readonly DependencyProperty TimeColumnMaxWidthProperty = Register((TimeIntervalSettingsStepModel m) => m.TimeColumnMaxWidth);

    public double TimeColumnMaxWidth
    {
      get { return (double)GetValue(TimeColumnMaxWidthProperty); }
      set { SetValue(TimeColumnMaxWidthProperty, value); }
    }
  }
}

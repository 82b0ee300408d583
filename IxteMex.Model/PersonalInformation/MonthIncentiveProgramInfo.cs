/*
 * Builds read-only display text for one incentive program on a personal page, all within the
 * constructor. It loads the full program entity by the description's id. From that entity and the
 * description's figures it derives the name, worked hours, formula, last reached level and level
 * thresholds. The program's KPI and calculation types decide whether thresholds print as money and
 * which unit follows them.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.PersonalInformation
{
  public sealed class MonthIncentiveProgramInfo : IPersonalMonthIncentiveProgramInfo
  {
    public MonthIncentiveProgramInfo(ProgramDescription program)
    {
      if (program == null)
      {
        throw new ArgumentNullException("program");
      }

      // Every later decision reads this entity's KPI and calculation types, so it is fetched
      // before anything else.
      IncentiveProgram = ServiceFactory.Instance.ServerEntities.Get<IIncentiveProgram>(program.Program.Id);

      // Money formatting applies only to a non-monthly calculation measured as percent of total
      // revenue; every other combination prints thresholds as plain numbers.
      var isCash = IncentiveProgram.RevenueCalculationType != RevenueCalculationType.MONTH &&
                   IncentiveProgram.RevenueKpiType == RevenueKpiType.PERCENT_OF_TOTAL_REVENUE;

      var revenueLevelValue = GetRevenueLevelValue(IncentiveProgram);

      Sum = program.Sum ?? 0m;

      Name = program.SessionEvent == null
        ? IncentiveProgram.Name
        : string.Format(UserPersonalPageLocalResources.NameWithSessionFormat,
            IncentiveProgram.Name,
            program.SessionEvent.SessionNumber);

      Comment = IncentiveProgram.Comment;

      // Missing minute counts become zero, so the hours text still formats.
      var workedMinutes = TimeSpan.FromMinutes((double)(program.WorkedMinutes ?? 0));
      var workedMinutesTotal = TimeSpan.FromMinutes((double)(program.WorkedMinutesTotal ?? 0));

      WorkedHoursFormated = IncentiveProgram.RevenueKpiType == RevenueKpiType.REVENUE_PER_HOUR
        ? string.Format(UserPersonalPageLocalResources.WorkedHoursFormat, GetTimeString(workedMinutesTotal), GetTimeString(workedMinutes))
        : null;

      HasPlan = IncentiveProgram.RevenueLevelNames.Any();

      Formula = !string.IsNullOrEmpty(program.Formula)
        ? string.Format(UserPersonalPageLocalResources.FormulaFormat, program.Formula)
        : null;

      // Shows the last reached level with its sum and unit. A dash placeholder stands in when no
      // level name was reached, and nothing shows when the program has no levels.
      RevenueLastLevelSumString = HasPlan
        ? $"{program.RevenueLastLevelName ?? "———"} ({GetRoundedString(isCash, program.RevenueLastLevelSum ?? 0m)} {revenueLevelValue})"
        : null;

      ShowFact = HasPlan || !string.IsNullOrEmpty(Formula);

      IsAnyRevenueLevel = program.RevenueLastLevelName != null;

      if (IncentiveProgram.RevenueLevelNames.Any())
      {
        // Both lists are ordered by threshold key, so the n-th name lines up with the n-th value;
        // each list is joined with slashes.
        LevelNames = IncentiveProgram.RevenueLevelNames
          .OrderBy(p => p.Key)
          .Select(p => p.Value).Join(" / ");

        LevelVals = IncentiveProgram.RevenueLevelNames
          .OrderBy(p => p.Key)
          .Select(p => GetRoundedString(isCash, p.Key)).Join(" / ") + " " + revenueLevelValue;
      }

      BySession = program.SessionEvent != null;
      // Session-bound results take the session's date and number; otherwise the program's modified
      // date and revision fill the same fields.
      Date = program.SessionEvent?.Date ?? program.Program.Modified;
      SessionNumber = program.SessionEvent?.SessionNumber ?? program.Program.Revision;
    }

    private static string GetRoundedString(bool isCash, decimal value)
    {
      if (isCash)
      {
        return CurrencyHelper.MoneyToString(value, false);
      }

      // Non-money values drop their decimals when rounding leaves them unchanged, and show two
      // decimals otherwise.
      return value.Round(RoundMode.MATH) == value ? value.ToString("n0") : value.ToString("n2");
    }

    private static string GetTimeString(TimeSpan time)
    {
      // Uses whole total hours rather than the day-bounded Hours, so 1500 minutes gives 25 hours
      // and 0 minutes.
      return string.Format(UserPersonalPageLocalResources.WorkedOffFormatString, Math.Truncate(time.TotalHours), time.Minutes);
    }

    private static string GetRevenueLevelValue(IIncentiveProgram program)
    {
      // Monthly programs show the currency per hour for revenue per hour and a percent sign for
      // other non-direct KPIs; all other cases show only the currency short name.
      if (program.RevenueCalculationType == RevenueCalculationType.MONTH &&
          program.RevenueKpiType != RevenueKpiType.DIRECT_REVENUE)
      {
        return program.RevenueKpiType == RevenueKpiType.REVENUE_PER_HOUR
          ? string.Format(UserPersonalPageLocalResources.PerHourFormat, CurrencyHelper.CurrencyProvider.Currency.ShortNameForGui)
          : "%";
      }

      return CurrencyHelper.CurrencyProvider.Currency.ShortNameForGui;
    }

    public bool IsAnyRevenueLevel { get; }

    public string Formula { get; }

    public string Name { get; }

    public string RevenueLastLevelSumString { get; }

    public bool ShowFact { get; }

    public string LevelVals { get; }

    public string Comment { get; }

    public decimal Sum { get; }

    public string LevelNames { get; }

    public bool HasPlan { get; }

    public string WorkedHoursFormated { get; }

    public IIncentiveProgram IncentiveProgram { get; }

    public DateTime Date { get; }

    public int SessionNumber { get; }

    public bool BySession { get; }
  }
}

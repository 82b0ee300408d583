using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation
{
    /// <summary> Сгруппированные по месяцу программы мотивации </summary>
    public interface IPersonalMonthIncentiveProgramInfo
    {
        /// <summary>
        /// Comment shown for the incentive program.
        /// </summary>
        String Comment { get; }

        //сумма, выплаченная сотруднику
        Decimal Sum { get; }

        /// <summary>
        /// The level, formula and hours members are display strings that are already formatted.
        /// </summary>
        String Name { get; }

        ///<summary>Работает ли расширенная логика вознагрждения по доходу</summary>
        Boolean IsAnyRevenueLevel { get; }

        ///<summary>Задан ли план по доходу для периода</summary>
        Boolean HasPlan { get; }

        ///<summary>Можно ли показывать факт выручки</summary>
        Boolean ShowFact { get; }

        ///<summary>Наименования уровней дохода</summary>
        String LevelNames { get; }

        ///<summary>Значения уровней дохода</summary>
        String LevelVals { get; }

        ///<summary>Сумма последнего достигнутого уровня выручки</summary>
        String RevenueLastLevelSumString { get; }

        ///<summary>Формула</summary>
        String Formula { get; }

        ///<summary>Отработанные часы</summary>
        String WorkedHoursFormated { get; }

        ///<summary>Программа мотивации</summary>
        IIncentiveProgram IncentiveProgram { get; }
    }
}

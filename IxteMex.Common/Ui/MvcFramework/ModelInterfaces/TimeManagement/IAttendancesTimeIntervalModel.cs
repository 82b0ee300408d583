using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
    /// <summary>
	/// Временной интервал, за который выводятся учетные записи
	/// </summary>
	public interface IAttendancesTimeIntervalModel
    {
        /// <summary>
        /// Операционный день (0:00:00-23:59:59),
        /// попадающий на интервал
        /// </summary>
        DateTime Day { get; }

        /// <summary>
        /// Начало интервал
        /// </summary>
        DateTime Begin { get; }

        /// <summary>
        /// Окончание интервала
        /// </summary>
        DateTime End { get; }

        /// <summary>
        /// Возможность перейти к другому такому же интервалу
        /// </summary>
        bool CanNavigateToOtherInterval { get; }

        /// <summary>
        /// Признак различия между границами интервала и границами
        /// операционного дня. На равномерность интервала сотрудников
        /// может указывать только при этом условии.
        /// </summary>
        bool IsOperationalDayExplicit { get; }
    }
}

using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Предоставляет информацию о временном интервале, сформированном на управлении приходами и трудоданными.
	/// </summary>
	public interface IAttendancesTimeIntervalModel { 

		/// <summary>
		/// Возвращает день, отображаемый временном интервалом
		/// </summary>
		DateTime Day { get; }

		/// <summary>
		/// Возвращает начало интервала, отображаемого временным интервалом
		/// </summary>
		DateTime Begin { get; }

		/// <summary>
		/// Возвращает конец интервала, отображаемого временным интервалом
		/// </summary>
		DateTime End { get; }

		/// <summary>
		/// Возвращает <see langword="true" />, если возможен переход к другому интервалу, иначе - <see langword="false" />
		/// </summary>
		bool CanNavigateToOtherInterval { get; }

		/// <summary>
		/// Возвращает <see langword="true" />, когда текущий операционный день совпадает с текущим календарным днем, если нет - <see langword="false" />
		/// </summary>
		bool IsOperationalDayExplicit { get; }
	}
}

using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Sections
{
	/// <summary>
	/// Модель схемы зала - секции банкетов-резервов.
	/// </summary>
	public interface IReservesSectionSchemaModel : ISectionSchemaModel
	{
		/// <summary>
		/// Возвращает флаг возможности перемещения назад на один день.
		/// </summary>
		bool CanNavigateToPreviousDay { get; }

		/// <summary>
		/// Возвращает и задает дату.
		/// </summary>
		DateTime Date { get; set; }
		/// <summary>
		/// Earliest date that can be picked; CanNavigateToPreviousDay reflects this limit.
		/// </summary>
		DateTime MinDate { get; set; }
	}
}

using System.Collections.Generic;
using System.Xml.Linq;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Предоставляет визард для закрытия операционного дня.
	/// </summary>
	public interface IOperationalDayWizardModel : IEmployeesAttendancesModel
	{
		/// <summary>
		/// Показывает надо ли показывать секцию для ввода приходов/уходов
		/// </summary>
		bool ShowAttendancesArea { get; }

		/// <summary>
		/// Показывает надо ли показывать кнопку обновления таблицы
		/// </summary>
		bool ShowRefreshButton { get; }

		/// <summary>
		/// Показывает надо ли показывать кнопки добавления/редактирования
		/// </summary>
		bool ShowAddEditButton { get; }

		/// <summary>
		/// Показывает какой по счету сейчас является экран
		/// </summary>
		int StepNumber { get; }

		/// <summary>
		/// Свойство в которое записывается отчет, затем отдается на печать.
		/// </summary>
		XElement ReportBody { get; set; }

		/// <summary>
		/// Откатывает изменения в приходах и уходах.
		/// </summary>
		void RollbackChanges();

		/// <summary>
		/// Автоматическое проставление <see cref="IAttendanceModel.IsConfirmed"/> и <see cref="IAttendanceModel.IsAccepted"/>
		/// для приходов и уходов к сотрудникам в текущих операционных сутках.
		/// </summary>
		void AutoConfirmAttendances();

		/// <summary>
		/// The changes are tracked in three groups, deleted, added and modified, and each Get
		/// method returns one group.
		/// </summary>
		void RegisterDeletedAttendance(IAttendanceModel attendance);
		void RegisterAddedAttendance(IAttendanceModel attendance);
		void RegisterModifiedAttendance(IAttendanceModel attendance);

		IEnumerable<IAttendanceModel> GetDeletedAttendances();
		IEnumerable<IAttendanceModel> GetAddedAttendances();
		IEnumerable<IAttendanceModel> GetModifiedAttendances();
		/// <summary>
		/// Moves between the wizard screens; StepNumber shows the current one.
		/// </summary>
		void NavigateBackward();
		void NavigateForward();
	}
}

using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Maintenance
{
	/// <summary>
	/// Модель для экстренного закрытия смены.
	/// </summary>
	public interface IEmergencyCloseCafeSessionModel
	{
		/// <summary>
		/// Выбранный незакрытый cafe session.
		/// </summary>
		ICafeSession SelectedOpenedSession { get; set; }
		
		/// <summary>
		/// Отправлять на сервер данные о явках.
		/// </summary>
		bool SendAttendancesInfoToServer { get; set; }

		/// <summary>
		/// Не закрытые cafe session.
		/// </summary>
		EntityObservableSet<ICafeSession> OpenedSessions { get; }

		/// <summary>
		/// Обновить состояние модели.
		/// </summary>
		/// <param name="notClosedCafeSessions">Незакрытые cafe session.</param>
		void Update(IEnumerable<ICafeSession> notClosedCafeSessions);
	}
}

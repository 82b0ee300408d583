/*
 * Holds cafe sessions that are still open, refreshed through Update, with one selected session and
 * a flag for sending attendance information to the server.
 */
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Maintenance
{
	public interface IEmergencyCloseCafeSessionModel
	{
		EntityObservableSet<ICafeSession> OpenedSessions { get; }

		void Update(IEnumerable<ICafeSession> notClosedCafeSessions);
		ICafeSession SelectedOpenedSession { get; set; }
		bool SendAttendancesInfoToServer { get; set; }
	}
}

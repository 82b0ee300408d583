/*
 * Holds the state for closing a cafe session in an emergency: the sessions still open, the one the
 * user picked, and a flag for whether attendance info is sent to the server. Update swaps in a
 * fresh session list and keeps the selection pointing at the matching entry of that list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Maintenance;

namespace IxteMex.Model.Maintenance {
	internal sealed class EmergencyCloseCafeSessionModel : ModelBase<EmergencyCloseCafeSessionModel>, IEmergencyCloseCafeSessionModel {
		/// <summary>
		/// Both values are dependency properties registered through ModelBase, so bound views see
		/// the changes Update makes.
		/// </summary>
		public static readonly DependencyProperty SelectedOpenedSessionProperty = Register(o => o.SelectedOpenedSession);

		public static readonly DependencyProperty SendAttendancesInfoToServerProperty = Register(o => o.SendAttendancesInfoToServer);

		public EntityObservableSet<ICafeSession> OpenedSessions { get; private set; }

		public EmergencyCloseCafeSessionModel() {
			OpenedSessions = new EntityObservableSet<ICafeSession>();
		}

		public void Update(IEnumerable<ICafeSession> notClosedCafeSessions) {
			if (notClosedCafeSessions == null) {
				throw new ArgumentNullException(nameof(notClosedCafeSessions));
			}

			// After the set is replaced, the old selection may be a stale object. It is swapped
			// for the new instance with the same Id, or cleared if that session is gone. For
			// example, a selected Id 7 with no 7 in the new list gives null.
			OpenedSessions.Set(notClosedCafeSessions);
			if (SelectedOpenedSession != null) {
				SelectedOpenedSession = OpenedSessions.ContainsId(SelectedOpenedSession.Id)
					                        ? OpenedSessions.GetById(SelectedOpenedSession.Id)
					                        : null;
			}
		}

		public ICafeSession SelectedOpenedSession {
			get => (ICafeSession)GetValue(SelectedOpenedSessionProperty);
			set => SetValue(SelectedOpenedSessionProperty, value);
		}

		public bool SendAttendancesInfoToServer {
			get => (bool)GetValue(SendAttendancesInfoToServerProperty);
			set => SetValue(SendAttendancesInfoToServerProperty, value);
		}
	}
}

/*
 * Holds the active user session, logs a login or logout whenever it changes, and then raises
 * ActiveSessionChanged.
 */
using System;

using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
	internal sealed class CurrentUserService : ServiceBase, ICurrentUserService
	{
		private IUserSession activeSession;

		public CurrentUserService(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}

		public IUserSession ActiveSession
		{
			get { return activeSession; }
			set
			{
				// Assigning the same session again does nothing, so no log entry is written and no
				// event is raised.
				if (activeSession != value)
				{
					if (value == null)
						LogFactory.Instance.GetLogger(GetType())
							.InfoFormat("User logout, user name: {0}, user id: {1}",
								activeSession != null ? activeSession.User.Name : "n/a",
								activeSession?.User.Id.ToString() ?? "n/a");
					else
						LogFactory.Instance.GetLogger(GetType())
							.InfoFormat("User login, user name: {0}, user id: {1}, auth type: {2}",
								value.User.Name, value.User.Id, value.AuthType);
					activeSession = value;
					// The event is raised after the field is set, so handlers that read
					// ActiveSession see the new session.
					ActiveSessionChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public event EventHandler ActiveSessionChanged;
	}
}

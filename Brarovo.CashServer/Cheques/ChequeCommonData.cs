/*
 * Captures, at construction, the time, user, current group, cafe setup, corporate properties and
 * local terminal from the service factory, so later reads all see one consistent snapshot. The
 * public constructor takes the user from the active session, which makes CurrentUser null when
 * there is no session. The internal constructor uses the supplied user instead.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Cheques
{
	public sealed class ChequeCommonData
	{
		public ChequeCommonData()
		{
			// Local time, read only once, so every later read of CurrentTime returns the same
			// value.
			CurrentTime = DateTime.Now;

			var asm = ServiceFactory.Instance;
			var session = asm.CurrentUser.ActiveSession;
			CurrentUser = session?.User;
			var cfgService = asm.Config;
			Group = cfgService.Group.Current;
			CafeSetup = cfgService.CafeSetup.Instance;
			CorporatedProps = cfgService.CorporatedProps;
			CurrenTerminal = asm.LocalDevices.LocalTerminal;
		}

		internal ChequeCommonData(IUser currentUser)
		{
			CurrentTime = DateTime.Now;
			CurrentUser = currentUser;

			var asm = ServiceFactory.Instance;
			var cfgService = asm.Config;
			Group = cfgService.Group.Current;
			CafeSetup = cfgService.CafeSetup.Instance;
			CorporatedProps = cfgService.CorporatedProps;
			CurrenTerminal = asm.LocalDevices.LocalTerminal;
		}

		internal DateTime CurrentTime { get; }

		internal IUser CurrentUser { get; }

		internal IGroup Group { get; }

		internal ICafeSetup CafeSetup { get; }

		internal IFrontCorporatedProperties CorporatedProps { get; }

		internal ITerminal CurrenTerminal { get; }
	}
}

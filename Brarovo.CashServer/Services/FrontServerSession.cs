/*
 * Fills in the HTTP headers for each request of a front session. Terminal id, stored token and
 * routine are read from the config and token store each time headers are set, so changes apply to
 * the next request. The active user session supplies the logged-in user header when one exists.
 */
using System;
using System.Net;
using Brarovo.CrossPlatformUtils;
using Brarovo.Data;
using Brarovo.CashServer.Agent;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Http(s)-сессия фронта
	/// </summary>
	internal sealed class FrontServerSession : ServerSession
	{
		private readonly IConfigService configService;
		private readonly IAuthenticationTokenStore authenticationTokenStore;
		private readonly ICurrentUserService currentUserService;

		public FrontServerSession(string serverUrl, IConfigService configService, IAuthenticationTokenStore authenticationTokenStore, ICurrentUserService currentUserService)
			: base("FRONT_FF", serverUrl)
		{
			this.configService = configService;
			this.authenticationTokenStore = authenticationTokenStore;
			this.currentUserService = currentUserService;
		}

		protected override void SetCustomHeaders(HttpWebRequest request)
		{
			// Base headers go first, so a header below with the same name replaces the base value.
			base.SetCustomHeaders(request);
			// Any routine other than TableService reports the same auth type as the name passed
			// to the base session.
			var authType = configService.Routine == Core.CashServerRoutine.TableService
				? "FRONT_TS"
				: "FRONT_FF";
			request.Headers[RPCHeaders.AUTH_TYPE.Name] = authType;
			var terminalId = configService.CashServerConfig.TerminalId;
			request.Headers[RPCHeaders.TERMINAL_ID.Name] = terminalId.ToString();
			// With no stored token the token header is left out.
			var token = authenticationTokenStore.TryLoadStoredToken(configService.CashServerConfig.TerminalId);
			if (token != null)
			{
				request.Headers[RPCHeaders.TERMINAL_TOKEN.Name] = token;
			}

			var userId = GetCurrentUserId();
			if (userId != Guid.Empty)
			{
				request.Headers[RPCHeaders.FRONT_LOGGED_IN_USER_ID.Name] = userId.ToString();
			}

			request.ContentType = "application/xml";

			// Caller headers come after the standard ones and can replace them, but the protocol
			// headers written after them always win.
			if (BuildCustomHeaders != null)
			{
				foreach (var pair in BuildCustomHeaders())
				{
					request.Headers[pair.Key.Name] = pair.Value;
				}
			}
			request.Headers[RPCHeaders.PROTOCOL_VERSION.Name] = VersionInfo.PROTOCOL_VERSION;
			request.Headers[RPCHeaders.PROTOCOL_CHANGES.Name] = string.Join(", ", VersionInfo.PROTOCOL_CHANGES);
		}

		/// <summary>
		/// An empty Guid means no active session, and the user header is then skipped.
		/// </summary>
		private Guid GetCurrentUserId()
		{
			var session = currentUserService.ActiveSession;
			return session == null ? Guid.Empty : session.User.Id;
		}
	}
}

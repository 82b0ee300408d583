/*
 * Read-only per-department settings exposed through getters only: a password, a server address and
 * its location, and four boolean switches.
 */
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.BraratroCard51
{
	public interface IBraratroCard51DepartmentSettings
	{
		string Password { get; }
		string PosServerAddress { get; }
		BraratroCard51PosServerLocation PosServerLocation { get; }
		bool AuthByPhotoEnabled { get; }
		bool RequireGuestVerification { get; }
		bool RequireCreateGuestVerification { get; }
		bool DenyAuthorizationOnVerificationFail { get; }
	}
}

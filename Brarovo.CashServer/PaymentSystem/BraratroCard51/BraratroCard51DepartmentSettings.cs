/*
 * Immutable per-department settings for reaching a POS server: where it is located, its address
 * and password, plus four switches for photo authorization and guest verification. The public
 * constructor fixes every value, and the getters only read them back.
 */
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.Data;

namespace Brarovo.CashServer.PaymentSystem.BraratroCard51 {
	public sealed class BraratroCard51DepartmentSettings : IBraratroCard51DepartmentSettings {
		private readonly BraratroCard51PosServerLocation posServerLocation;
		private readonly string password;
		private readonly string posServerAddress;
		private readonly bool authByPhotoEnabled;
		private readonly bool requireGuestVerification;
		private readonly bool requireCreateGuestVerification;
		private readonly bool denyAuthorizationOnVerificationFail;

		/// <summary>
		/// Private and never called in this class, so it could only be reached through reflection;
		/// it leaves strings null, flags false and the location at its default.
		/// </summary>
		private BraratroCard51DepartmentSettings() {
		}

		/// <summary>
		/// Values are stored exactly as given, with no checks, so a null password or address stays
		/// null and is returned as null by its getter.
		/// </summary>
		public BraratroCard51DepartmentSettings(BraratroCard51PosServerLocation posServerLocation, string password,
			string posServerAddress, bool authByPhotoEnabled,
			bool requireGuestVerification, bool requireCreateGuestVerification, bool denyAuthorizationOnVerificationFail) {
			this.posServerLocation = posServerLocation;
			this.password = password;
			this.posServerAddress = posServerAddress;
			this.posServerAddress = posServerAddress;
			this.authByPhotoEnabled = authByPhotoEnabled;
			this.requireGuestVerification = requireGuestVerification;
			this.requireCreateGuestVerification = requireCreateGuestVerification;
			this.denyAuthorizationOnVerificationFail = denyAuthorizationOnVerificationFail;
		}

		public string Password {
			get { return password; }
		}

		public string PosServerAddress {
			get { return posServerAddress; }
		}

		public BraratroCard51PosServerLocation PosServerLocation {
			get { return posServerLocation; }
		}

		public bool AuthByPhotoEnabled {
			get { return authByPhotoEnabled; }
		}

		public bool RequireGuestVerification {
			get { return requireGuestVerification; }
		}

		public bool RequireCreateGuestVerification {
			get { return requireCreateGuestVerification; }
		}

		public bool DenyAuthorizationOnVerificationFail {
			get { return denyAuthorizationOnVerificationFail; }
		}
	}
}

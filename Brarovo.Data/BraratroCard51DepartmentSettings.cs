/*
 * Per-department settings with a required POS server location, an optional address and password,
 * face-identification options and several verification switches. Only PosServerLocation rejects
 * null in its setter. The other string properties and the nullable threshold accept null, and the
 * bools and longs stay at false and 0 until set. Both constructors run the parameterless one
 * first, then fill in either the location alone or the location with address and password.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("BraratroCard51DepartmentSettings")]
	public class BraratroCard51DepartmentSettings
	{
		/// <summary>
		/// Required: the setter throws ArgumentNullException on null, but the parameterless
		/// constructor leaves the field null until it is assigned.
		/// </summary>
		[NotNullField]
		BraratroCard51PosServerLocation posServerLocation;
		string posServerAddress;
		string password;
		/// <summary>
		/// Plain long with no unit fixed here; it is 0 until set.
		/// </summary>
		[HasDefaultValue]
		long whenPasswordGenerated;
		[HasDefaultValue]
		bool findFaceEnabled;
		string findFaceAuthorizationToken;
		/// <summary>
		/// Null means no threshold was given; any decimal is accepted, with no range check.
		/// </summary>
		System.Nullable<decimal> findFaceIdentificationThreshold;
		string findFaceFolder;
		[HasDefaultValue]
		bool requireGuestVerification;
		[HasDefaultValue]
		bool requireCreateGuestVerification;
		[HasDefaultValue]
		bool denyAuthorizationOnVerificationFail;
		/// <summary>
		/// Like whenPasswordGenerated, a raw long that starts at 0.
		/// </summary>
		[HasDefaultValue]
		long whenSettingsUpdated;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public BraratroCard51DepartmentSettings()
		{
		}
		
		/// <summary>
		/// Stores the three values as given, without the null check that the PosServerLocation
		/// setter applies.
		/// </summary>
		public BraratroCard51DepartmentSettings(BraratroCard51PosServerLocation posServerLocation, string posServerAddress, string password) : this()
		{
			this.posServerLocation = posServerLocation;
			this.posServerAddress = posServerAddress;
			this.password = password;
		}
		
		/// <summary>
		/// Location-only form: address, password and the other strings stay null, and every flag
		/// stays false.
		/// </summary>
		public BraratroCard51DepartmentSettings(BraratroCard51PosServerLocation posServerLocation) : this()
		{
			this.posServerLocation = posServerLocation;
		}
		
		public BraratroCard51PosServerLocation PosServerLocation
		{
			get
			{
				return this.posServerLocation;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.posServerLocation = value;
			}
		}
		
		public string PosServerAddress
		{
			get
			{
				return this.posServerAddress;
			}
			set
			{
				// value can be null
				this.posServerAddress = value;
			}
		}
		
		public string Password
		{
			get
			{
				return this.password;
			}
			set
			{
				// value can be null
				this.password = value;
			}
		}
		
		public long WhenPasswordGenerated
		{
			get
			{
				return this.whenPasswordGenerated;
			}
			set
			{
				this.whenPasswordGenerated = value;
			}
		}
		
		public bool FindFaceEnabled
		{
			get
			{
				return this.findFaceEnabled;
			}
			set
			{
				this.findFaceEnabled = value;
			}
		}
		
		public string FindFaceAuthorizationToken
		{
			get
			{
				return this.findFaceAuthorizationToken;
			}
			set
			{
				// value can be null
				this.findFaceAuthorizationToken = value;
			}
		}
		
		public System.Nullable<decimal> FindFaceIdentificationThreshold
		{
			get
			{
				return this.findFaceIdentificationThreshold;
			}
			set
			{
				this.findFaceIdentificationThreshold = value;
			}
		}
		
		public string FindFaceFolder
		{
			get
			{
				return this.findFaceFolder;
			}
			set
			{
				// value can be null
				this.findFaceFolder = value;
			}
		}
		
		public bool RequireGuestVerification
		{
			get
			{
				return this.requireGuestVerification;
			}
			set
			{
				this.requireGuestVerification = value;
			}
		}
		
		public bool RequireCreateGuestVerification
		{
			get
			{
				return this.requireCreateGuestVerification;
			}
			set
			{
				this.requireCreateGuestVerification = value;
			}
		}
		
		public bool DenyAuthorizationOnVerificationFail
		{
			get
			{
				return this.denyAuthorizationOnVerificationFail;
			}
			set
			{
				this.denyAuthorizationOnVerificationFail = value;
			}
		}
		
		public long WhenSettingsUpdated
		{
			get
			{
				return this.whenSettingsUpdated;
			}
			set
			{
				this.whenSettingsUpdated = value;
			}
		}
	}
}

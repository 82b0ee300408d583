/*
 * Per-department settings with an optional POS server address, a required login and password, and
 * a list of marketing campaigns. Login and Password start as empty strings, and their setters
 * throw on null. The campaign list is created once and only read through its getter, so entries
 * are changed in place.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("BraratroCard5DepartmentSettings")]
	public class BraratroCard5DepartmentSettings
	{
		string posServerAddress;
		[NotNullField]
		[HasDefaultValue]
		string login = "";
		[NotNullField]
		[HasDefaultValue]
		string password = "";
		[NotNullField]
		[HasDefaultValue]
		private readonly ICollection<BraratroCard5MarketingCampaign> marketingCampaigns = new List<BraratroCard5MarketingCampaign>();

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public BraratroCard5DepartmentSettings()
		{
		}
		
		/// <summary>
		/// Stores login and password as given, after the parameterless constructor has set the
		/// defaults; posServerAddress stays null.
		/// </summary>
		public BraratroCard5DepartmentSettings(string login, string password) : this()
		{
			this.login = login;
			this.password = password;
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
		
		public string Login
		{
			get
			{
				return this.login;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.login = value;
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
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.password = value;
			}
		}
		
		/// <summary>
		/// Returns the live list, never null, and there is no setter to replace it.
		/// </summary>
		public ICollection<BraratroCard5MarketingCampaign> MarketingCampaigns
		{
			get
			{
				return this.marketingCampaigns;
			}
		}
	}
}

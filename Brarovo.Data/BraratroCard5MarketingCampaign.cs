/*
 * Simpler campaign value with an id, a required name and one applicability flag. Name defaults to
 * the empty string and its setter rejects null; the protected constructor leaves id at Guid.Empty.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("BraratroCard5MarketingCampaign")]
	public class BraratroCard5MarketingCampaign
	{
		private System.Guid id;
		[NotNullField]
		[HasDefaultValue]
		string name = "";
		private bool isApplicable;

		protected BraratroCard5MarketingCampaign()
		{
		}
		
		/// <summary>
		/// Stores all three values as given; the name is not null-checked here.
		/// </summary>
		public BraratroCard5MarketingCampaign(Guid id, string name, bool isApplicable) : this()
		{
			this.id = id;
			this.name = name;
			this.isApplicable = isApplicable;
		}
		
		/// <summary>
		/// Two-argument form: isApplicable stays false.
		/// </summary>
		public BraratroCard5MarketingCampaign(Guid id, string name) : this()
		{
			this.id = id;
			this.name = name;
		}
		
		public Guid Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}
		
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.name = value;
			}
		}
		
		public bool IsApplicable
		{
			get
			{
				return this.isApplicable;
			}
			set
			{
				this.isApplicable = value;
			}
		}
	}
}

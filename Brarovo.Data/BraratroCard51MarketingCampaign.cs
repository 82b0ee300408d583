/*
 * Campaign value with a Guid id, a required name, an optional program name and two flags. The
 * protected parameterless constructor leaves name as the empty string and id as Guid.Empty. Only
 * the Name setter checks for null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("BraratroCard51MarketingCampaign")]
	public class BraratroCard51MarketingCampaign
	{
		private System.Guid id;
		[NotNullField]
		[HasDefaultValue]
		string name = "";
		string programName;
		private bool isApplicable;
		private bool isCertificate;

		/// <summary>
		/// Protected, so code outside the class and its subclasses must use a constructor that
		/// takes an id and a name.
		/// </summary>
		protected BraratroCard51MarketingCampaign()
		{
		}
		
		public BraratroCard51MarketingCampaign(Guid id, string name, string programName, bool isApplicable, bool isCertificate) : this()
		{
			this.id = id;
			this.name = name;
			this.programName = programName;
			this.isApplicable = isApplicable;
			this.isCertificate = isCertificate;
		}
		
		/// <summary>
		/// Short form: programName stays null and both flags stay false.
		/// </summary>
		public BraratroCard51MarketingCampaign(Guid id, string name) : this()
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
		
		public string ProgramName
		{
			get
			{
				return this.programName;
			}
			set
			{
				// value can be null
				this.programName = value;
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
		
		public bool IsCertificate
		{
			get
			{
				return this.isCertificate;
			}
			set
			{
				this.isCertificate = value;
			}
		}
	}
}

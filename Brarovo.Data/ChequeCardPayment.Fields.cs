/*
 * Holds one card payment on a cheque: a name, a decimal sum and a comment. The name and comment
 * setters keep them non-null, and both start as empty strings.
 */
using System;
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("ChequeCardPayment")]
	public partial class ChequeCardPayment
	{
		protected ChequeCardPayment()
		{
		}
		
		/// <summary>
		/// Stores the arguments straight into the fields, so the setters' null checks do not run
		/// here.
		/// </summary>
		public ChequeCardPayment(string name, decimal sum, string comment)
		{
			this.name = name;
			this.sum = sum;
			this.comment = comment;
		}

		[NotNullField]
		[HasDefaultValue]
		private string name = "";
		public string Name
		{
			get { return name; }
			set
			{
				if(value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				name = value;
			}
		}
	
		/// <summary>
		/// Defaults to 0; no sign or range check, so negative sums are accepted.
		/// </summary>
		[HasDefaultValue]
		private decimal sum;
		public decimal Sum
		{
			get { return sum; }
			set { sum = value; }
		}
	
		[NotNullField]
		[HasDefaultValue]
		private string comment = "";
		public string Comment
		{
			get { return comment; }
			set
			{
				if(value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				comment = value;
			}
		}
	}
}

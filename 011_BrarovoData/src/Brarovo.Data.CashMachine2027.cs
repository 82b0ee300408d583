/*
 * Groups three text settings (bill header, bill footer and report header) with a map from each
 * ChequeType to its main ChequeTemplate. The string setters reject null, and each string starts
 * empty. The map is created with the object, is readonly and has only a getter, so callers fill or
 * clear it in place instead of replacing it.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("ChequePrintSettings")]
	public class ChequePrintSettings
	{
		protected ChequePrintSettings()
		{
		}
		
		public ChequePrintSettings(string billHeader, string billFooter, string reportHeader)
		{
			this.billHeader = billHeader;
			this.billFooter = billFooter;
			this.reportHeader = reportHeader;
		}

		[NotNullField]
		[HasDefaultValue]
		private string billHeader = "";
		public string BillHeader
		{
			get { return billHeader; }
			set
			{
				if(value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				billHeader = value;
			}
		}

		[NotNullField]
		[HasDefaultValue]
		private string billFooter = "";
		public string BillFooter
		{
			get { return billFooter; }
			set
			{
				if(value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				billFooter = value;
			}
		}

		[NotNullField]
		[HasDefaultValue]
		private string reportHeader = "";
		public string ReportHeader
		{
			get { return reportHeader; }
			set
			{
				if(value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				reportHeader = value;
			}
		}

		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<ChequeType, ChequeTemplate> mainTemplates = new Dictionary<ChequeType, ChequeTemplate>();
		public Dictionary<ChequeType, ChequeTemplate> MainTemplates
		{
			get { return mainTemplates; }
		}
	}
}

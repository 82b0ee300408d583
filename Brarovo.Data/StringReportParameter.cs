/*
 * Report parameter that holds a string default value and a maximum length on top of the name and
 * label kept by ReportParameter.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("StringReportParameter")]
	public class StringReportParameter : ReportParameter
	{
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public StringReportParameter()
			: base()
		{
		}

		public StringReportParameter(
			String name,
			String label,
			String defaultValue
			)
			: base(
				name,
				label
			)
		{
			// May be null; no check is made here or in the setter.
			this.defaultValue = defaultValue;
		}

		private String defaultValue = null;
		public String DefaultValue { 
			get	{ return defaultValue; }
			set	{ defaultValue = value; }
		}

		[HasDefaultValue]
		private Int32 maxLength = 255;
		public Int32 MaxLength { 
			get	{ return maxLength; }
			set	{ maxLength = value; }
		}
	}
}

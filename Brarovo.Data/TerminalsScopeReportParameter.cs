/*
 * Report parameter whose default value is one of the TerminalsScopeReportParameterValue instances,
 * stored beside the name and label kept by ReportParameter.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("TerminalsScopeReportParameter")]
	public class TerminalsScopeReportParameter : ReportParameter
	{
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public TerminalsScopeReportParameter()
			: base()
		{
		}

		public TerminalsScopeReportParameter(
			String name,
			String label,
			TerminalsScopeReportParameterValue defaultValue
			)
			: base(
				name,
				label
			)
		{
			// Stored as given; null is accepted, and it is also the value left by the
			// parameterless constructor.
			this.defaultValue = defaultValue;
		}

		private TerminalsScopeReportParameterValue defaultValue = null;
		public TerminalsScopeReportParameterValue DefaultValue { 
			get	{ return defaultValue; }
			set	{ defaultValue = value; }
		}
	}
}

/*
 * Enum-like class with two shared instances, ALL_TERMINALS and CURRENT_TERMINAL, used as the value
 * type of TerminalsScopeReportParameter. Each holds its value string and a name resource id built
 * from it. The private constructor keeps these two the only instances.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( "TerminalsScopeReportParameterValue" )]
	[EnumClass]
	public class TerminalsScopeReportParameterValue : LocalizableName<TerminalsScopeReportParameterValue>
	{
		public readonly static TerminalsScopeReportParameterValue ALL_TERMINALS =
			new TerminalsScopeReportParameterValue( "ALL_TERMINALS" );

		public readonly static TerminalsScopeReportParameterValue CURRENT_TERMINAL =
			new TerminalsScopeReportParameterValue( "CURRENT_TERMINAL" );

		private readonly string __value;
		private readonly string __nameResId;
		private TerminalsScopeReportParameterValue( string __value )
		{
			this.__value = __value;
			// For ALL_TERMINALS this gives
			// "TERMINALSSCOPEREPORTPARAMETERVALUE_NAME_ALL_TERMINALS".
			this.__nameResId = "TERMINALSSCOPEREPORTPARAMETERVALUE_NAME_" + __value;

		}
		public string _Value
		{
			get
			{
				return __value;
			}
		}
		public override string NameResId
		{
			get
			{
				return __nameResId;
			}
		}
		/// <summary>
		/// Only the two exact strings match; null, a lower-case form or any other string throws
		/// ArgumentException.
		/// </summary>
		public static TerminalsScopeReportParameterValue Parse( string value )
		{
			switch( value )
			{
				case "ALL_TERMINALS":
					return ALL_TERMINALS;
				case "CURRENT_TERMINAL":
					return CURRENT_TERMINAL;
				default:
					throw new ArgumentException( "Undefined enum constant:" + value );
			}

		}

		/// <summary>
		/// Returns a new two-element array on each call.
		/// </summary>
		public static TerminalsScopeReportParameterValue[] VALUES
		{
			get
			{
				return new[]{ALL_TERMINALS, CURRENT_TERMINAL};
			}
		}
	}
}

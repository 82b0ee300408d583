/*
 * Enum-like class of report types with three shared instances: REGULAR, X_REPORT and
 * CAFE_SESSION_FULL_REPORT. Each instance holds its value string and a name resource id built from
 * it. ReportSource gives its sources a type from this class, mostly REGULAR.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( "ReportType" )]
	[EnumClass]
	public class ReportType : LocalizableName<ReportType>
	{
		public readonly static ReportType REGULAR =
			new ReportType( "REGULAR" );

		public readonly static ReportType X_REPORT =
			new ReportType( "X_REPORT" );

		public readonly static ReportType CAFE_SESSION_FULL_REPORT =
			new ReportType( "CAFE_SESSION_FULL_REPORT" );

		private readonly string __value;
		private readonly string __nameResId;
		private ReportType( string __value )
		{
			this.__value = __value;
			// For REGULAR this yields "REPORTTYPE_NAME_REGULAR".
			this.__nameResId = "REPORTTYPE_NAME_" + __value;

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
		/// Exact, case-sensitive match; any other string, including null, throws ArgumentException.
		/// </summary>
		public static ReportType Parse( string value )
		{
			switch( value )
			{
				case "REGULAR":
					return REGULAR;
				case "X_REPORT":
					return X_REPORT;
				case "CAFE_SESSION_FULL_REPORT":
					return CAFE_SESSION_FULL_REPORT;
				default:
					throw new ArgumentException( "Undefined enum constant:" + value );
			}

		}

		/// <summary>
		/// New three-element array per call, in declaration order.
		/// </summary>
		public static ReportType[] VALUES
		{
			get
			{
				return new[]{REGULAR, X_REPORT, CAFE_SESSION_FULL_REPORT};
			}
		}
	}
}

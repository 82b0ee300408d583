/*
 * Enum-like class of problem-operation kinds, each a shared static instance carrying a value
 * string, a priority and two localization resource ids. The private constructor means the static
 * fields are the only instances, so reference equality identifies a kind. Parse turns a stored
 * string back into one of these instances. VALUES lists them in declaration order. Name and short
 * name ids are built from the value string. The class also exposes ShortNameResId, beside the
 * NameResId override.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( "ProblemOpType" )]
	[EnumClass]
	public class ProblemOpType : LocalizableName<ProblemOpType>, ILocalizableShortName
	{
		/// <summary>
		/// Priorities run 0 to 7 in declaration order for the first eight constants.
		/// </summary>
		public readonly static ProblemOpType NONE =
			new ProblemOpType( "NONE", 0 );

		public readonly static ProblemOpType DELETE_NEW =
			new ProblemOpType( "DELETE_NEW", 1 );

		public readonly static ProblemOpType DELETE_PRINTED_WITH_WRITEOFF =
			new ProblemOpType( "DELETE_PRINTED_WITH_WRITEOFF", 2 );

		public readonly static ProblemOpType DELETE_PRINTED =
			new ProblemOpType( "DELETE_PRINTED", 3 );

		public readonly static ProblemOpType MOVE_TO_BILL =
			new ProblemOpType( "MOVE_TO_BILL", 4 );

		public readonly static ProblemOpType INCREASE_AFTER_BILL =
			new ProblemOpType( "INCREASE_AFTER_BILL", 5 );

		public readonly static ProblemOpType CANCEL_BILL =
			new ProblemOpType( "CANCEL_BILL", 6 );

		public readonly static ProblemOpType EXCEED_CHEQUE_LIMIT =
			new ProblemOpType( "EXCEED_CHEQUE_LIMIT", 7 );

		/// <summary>
		/// This constant and the next both take priority 3, the same as DELETE_PRINTED, so a
		/// priority does not pick out a single kind.
		/// </summary>
		public readonly static ProblemOpType PET_0RDER_MOVED_TO_DRY_TABLE =
			new ProblemOpType( "PET_0RDER_MOVED_TO_DRY_TABLE", 3 );

		public readonly static ProblemOpType PET_ORDER_NOT_CLOSED_TIMEOUT =
			new ProblemOpType( "PET_ORDER_NOT_CLOSED_TIMEOUT", 3 );

		private readonly int priority;
		private readonly string __value;
		private readonly string __nameResId;
		private readonly string __shortNameResId;
		/// <summary>
		/// Both resource ids are the value string with a fixed prefix; for DELETE_NEW they are
		/// "PROBLEMOPTYPE_NAME_DELETE_NEW" and "PROBLEMOPTYPE_SHORTNAME_DELETE_NEW".
		/// </summary>
		private ProblemOpType( string __value, int priority )
		{
			this.__value = __value;
			this.__nameResId = "PROBLEMOPTYPE_NAME_" + __value;
			this.__shortNameResId = "PROBLEMOPTYPE_SHORTNAME_" + __value;
			this.priority = priority;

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
		public string ShortNameResId
		{
			get
			{
				return __shortNameResId;
			}
		}
		public int Priority
		{
			get
			{
				return priority;
			}
		}
		/// <summary>
		/// Exact, case-sensitive match on the value string: "DELETE_NEW" returns the shared
		/// DELETE_NEW instance, while "delete_new", an unknown string or null falls to the default
		/// branch and throws ArgumentException.
		/// </summary>
		public static ProblemOpType Parse( string value )
		{
			switch( value )
			{
				case "NONE":
					return NONE;
				case "DELETE_NEW":
					return DELETE_NEW;
				case "DELETE_PRINTED_WITH_WRITEOFF":
					return DELETE_PRINTED_WITH_WRITEOFF;
				case "DELETE_PRINTED":
					return DELETE_PRINTED;
				case "MOVE_TO_BILL":
					return MOVE_TO_BILL;
				case "INCREASE_AFTER_BILL":
					return INCREASE_AFTER_BILL;
				case "CANCEL_BILL":
					return CANCEL_BILL;
				case "EXCEED_CHEQUE_LIMIT":
					return EXCEED_CHEQUE_LIMIT;
				case "PET_0RDER_MOVED_TO_DRY_TABLE":
					return PET_0RDER_MOVED_TO_DRY_TABLE;
				case "PET_ORDER_NOT_CLOSED_TIMEOUT":
					return PET_ORDER_NOT_CLOSED_TIMEOUT;
				default:
					throw new ArgumentException( "Undefined enum constant:" + value );
			}

		}

		/// <summary>
		/// A new array is built on each read, so a caller may change the returned array without
		/// affecting other callers.
		/// </summary>
		public static ProblemOpType[] VALUES
		{
			get
			{
				return new[]{NONE, DELETE_NEW, DELETE_PRINTED_WITH_WRITEOFF, DELETE_PRINTED, MOVE_TO_BILL, INCREASE_AFTER_BILL, CANCEL_BILL, EXCEED_CHEQUE_LIMIT, PET_0RDER_MOVED_TO_DRY_TABLE, PET_ORDER_NOT_CLOSED_TIMEOUT};
			}

		}

	}

}

/*
 * Enumerates the outcomes of an online licensing check as fixed constants, each with a numeric
 * code, a problem severity and a temporary flag. The constructor is private, so these eight fields
 * are the only instances. Parse turns a serialized name back into its constant, VALUES lists all
 * eight in declaration order, and NameResId derives a resource key from the name.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass(nameof(OnlineLicensingStatus))]
	[EnumClass]
	public class OnlineLicensingStatus : LocalizableName<OnlineLicensingStatus>
	{
		/// <summary>
		/// OK alone uses 200 and NORMAL. The 480–484 codes all carry ERROR and are not temporary.
		/// INTERNAL_ERROR (500) and CANNOT_CONNECT (580) are the only temporary ones, and
		/// CANNOT_CONNECT is the only WARNING.
		/// </summary>
		public static readonly OnlineLicensingStatus
			OK = new OnlineLicensingStatus("OK", 200, ProblemSeverity.NORMAL, false),
			UNKNOWN = new OnlineLicensingStatus("UNKNOWN", 480, ProblemSeverity.ERROR, false),
			CRMID_HWID_NOT_MATCH = new OnlineLicensingStatus("CRMID_HWID_NOT_MATCH", 481, ProblemSeverity.ERROR, false),
			INCORRECT_REQUEST_TOKEN = new OnlineLicensingStatus("INCORRECT_REQUEST_TOKEN", 482, ProblemSeverity.ERROR, false),
			CLIENT_MISSING = new OnlineLicensingStatus("CLIENT_MISSING", 483, ProblemSeverity.ERROR, false),
			LICENSE_MISSING = new OnlineLicensingStatus("LICENSE_MISSING", 484, ProblemSeverity.ERROR, false),
			INTERNAL_ERROR = new OnlineLicensingStatus("INTERNAL_ERROR", 500, ProblemSeverity.ERROR, true),
			CANNOT_CONNECT = new OnlineLicensingStatus("CANNOT_CONNECT", 580, ProblemSeverity.WARNING, true)
		;

		/// <summary>
		/// Accepts only the exact constant name. A numeric code such as "482" does not match and
		/// throws, as does null.
		/// </summary>
		public static OnlineLicensingStatus Parse(string value) {
			switch (value) {
				case "OK": return OK;
				case "UNKNOWN": return UNKNOWN;
				case "CRMID_HWID_NOT_MATCH": return CRMID_HWID_NOT_MATCH;
				case "INCORRECT_REQUEST_TOKEN": return INCORRECT_REQUEST_TOKEN;
				case "CLIENT_MISSING": return CLIENT_MISSING;
				case "LICENSE_MISSING": return LICENSE_MISSING;
				case "INTERNAL_ERROR": return INTERNAL_ERROR;
				case "CANNOT_CONNECT": return CANNOT_CONNECT;
				default: throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}
		
		/// <summary>
		/// Returns a new array on every read, in the same order as the declarations.
		/// </summary>
		public static OnlineLicensingStatus[] VALUES
		{
		    get { return new OnlineLicensingStatus[] {OK, UNKNOWN, CRMID_HWID_NOT_MATCH, INCORRECT_REQUEST_TOKEN, CLIENT_MISSING, LICENSE_MISSING, INTERNAL_ERROR, CANNOT_CONNECT}; }
		}

		/// <summary>
		/// Read-only property used for serialization.
		/// {Accessors.Exclude}
		/// Use Name property instead.
		/// </summary>
		public string _Value
		{
		    get { return __value; }
		}
		
		public override String NameResId
		{
		    get { return __nameResId; }
		}
		
		/// <summary>
		/// Parse ignores this value, and the class offers no lookup from a code back to its
		/// constant.
		/// </summary>
		private readonly int code;
		private readonly ProblemSeverity problemSeverity;
		private readonly bool temporary;
		private readonly string __value;
		
		private readonly string __nameResId;
		
		private OnlineLicensingStatus(string __value, int code, ProblemSeverity problemSeverity, bool temporary) {
		    this.__value = __value;
		    // For example, "ONLINELICENSINGSTATUS_NAME_CANNOT_CONNECT".
		    this.__nameResId = "ONLINELICENSINGSTATUS_NAME_" + __value;
            this.code = code;
            this.problemSeverity = problemSeverity;
            this.temporary = temporary;
		}

        public int Code
        {
            get { return code; }
        }

        public ProblemSeverity ProblemSeverity
        {
            get { return problemSeverity; }
        }

        public bool Temporary
        {
            get { return temporary; }
        }
	}
}

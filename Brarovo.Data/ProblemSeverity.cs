/*
 * Defines four severity levels as singleton instances, each with a text value, a localization
 * resource key and an integer priority. Parse maps text to the instances, VALUES lists them in
 * ascending priority, and Priority gives the numeric order used to compare severities.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClassAttribute("ProblemSeverity")]
    public class ProblemSeverity : LocalizableName<ProblemSeverity>
    {
        public static readonly ProblemSeverity NORMAL = new ProblemSeverity("NORMAL", 0);
        public static readonly ProblemSeverity WARNING = new ProblemSeverity("WARNING", 1);
        public static readonly ProblemSeverity ERROR = new ProblemSeverity("ERROR", 2);
        public static readonly ProblemSeverity FATAL = new ProblemSeverity("FATAL", 3);

        private readonly int priority;
        private readonly string __value;
        private readonly string __nameResId;


        /// <exclude/>
        private ProblemSeverity(string __value, int priority) {
            this.__value      = __value;
            __nameResId       = "PROBLEMSEVERITY_NAME_" + __value;
            // Priority is the only ordering these instances carry, so severities are compared by
            // it; for example, WARNING (1) ranks below ERROR (2), and FATAL (3) is the highest.
            this.priority     = priority;
        }

        public static ProblemSeverity Parse(string value)
	{
	// Exact, case-sensitive match; other text or null throws ArgumentException.
	switch((value)) {case "NORMAL":
	return NORMAL;
	case "WARNING":
	return WARNING;
	case "ERROR":
	return ERROR;
	case "FATAL":
	return FATAL;
	default:
	throw new ArgumentException("Undefined enum constant:"+value);}

    	}

	/// <summary>
	/// Returns a new array on each read, ordered NORMAL, WARNING, ERROR, FATAL, which matches
	/// ascending Priority.
	/// </summary>
	public static ProblemSeverity[] VALUES {
			get {
	return new ProblemSeverity[] {
	NORMAL,WARNING,ERROR,FATAL,};
			}
    	}

        public string _Value {
			get { return __value; }
		}
        public override string NameResId {
			get { return __nameResId; }
		}
        public int Priority { get { return priority; } }
    }
}

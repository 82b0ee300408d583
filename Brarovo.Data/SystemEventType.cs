/*
 * Lists twelve kinds of system event as singleton instances, each holding its text value and a
 * resource key for its localized name. Parse turns a text value back into the matching instance
 * and throws for anything else. VALUES returns a fresh array in declaration order. Being a class
 * rather than an enum, it can supply the localized name through its LocalizableName base.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Versioning;
using Brarovo.Common.Localization;

namespace Brarovo.Data
{
    [EnumClass]
    [DataClassAttribute("SystemEventType")]
    public class SystemEventType : LocalizableName<SystemEventType>
    {
        /// <summary>
        /// Parse and VALUES are written out by hand rather than built from these fields, so a new
        /// constant needs its own case and array entry; without a case, Parse throws for that
        /// value.
        /// </summary>
        public static readonly SystemEventType UNKNOWN = new SystemEventType("UNKNOWN");
        public static readonly SystemEventType SERVER_STARTING = new SystemEventType("SERVER_STARTING");
        public static readonly SystemEventType DB_LOCK_ACQUIRED = new SystemEventType("DB_LOCK_ACQUIRED");
        public static readonly SystemEventType DB_LOCK_BREAKING = new SystemEventType("DB_LOCK_BREAKING");
        public static readonly SystemEventType DB_UPGRADE_SCRIPTS = new SystemEventType("DB_UPGRADE_SCRIPTS");
        public static readonly SystemEventType DB_UPGRADE_SCHEMA = new SystemEventType("DB_UPGRADE_SCHEMA");
        public static readonly SystemEventType SERVER_STARTED = new SystemEventType("SERVER_STARTED");
        public static readonly SystemEventType SERVER_START_FAILED = new SystemEventType("SERVER_START_FAILED");
        public static readonly SystemEventType SERVER_STOPPING = new SystemEventType("SERVER_STOPPING");
        public static readonly SystemEventType SERVER_STOPPED = new SystemEventType("SERVER_STOPPED");
        public static readonly SystemEventType WATCHDOG_FATAL = new SystemEventType("WATCHDOG_FATAL");
        public static readonly SystemEventType WATCHDOG_DB_LOCK = new SystemEventType("WATCHDOG_DB_LOCK");

        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// Private, so code outside the class cannot create further instances.
        /// </summary>
        private SystemEventType(string __value)
        {
            this.__value = __value;
            // Example: SERVER_STARTED gets the key SYSTEMEVENTTYPE_NAME_SERVER_STARTED.
            this.__nameResId = "SYSTEMEVENTTYPE_NAME_" + __value;
        }

        public static SystemEventType Parse(string value)
	{
	// Case-sensitive exact match; "server_started", an unknown name or null reaches the default
	// branch and throws ArgumentException with the text appended to the message.
	switch((value)) {case "UNKNOWN":
	return UNKNOWN;
	case "SERVER_STARTING":
	return SERVER_STARTING;
	case "DB_LOCK_ACQUIRED":
	return DB_LOCK_ACQUIRED;
	case "DB_LOCK_BREAKING":
	return DB_LOCK_BREAKING;
	case "DB_UPGRADE_SCRIPTS":
	return DB_UPGRADE_SCRIPTS;
	case "DB_UPGRADE_SCHEMA":
	return DB_UPGRADE_SCHEMA;
	case "SERVER_STARTED":
	return SERVER_STARTED;
	case "SERVER_START_FAILED":
	return SERVER_START_FAILED;
	case "SERVER_STOPPING":
	return SERVER_STOPPING;
	case "SERVER_STOPPED":
	return SERVER_STOPPED;
	case "WATCHDOG_FATAL":
	return WATCHDOG_FATAL;
	case "WATCHDOG_DB_LOCK":
	return WATCHDOG_DB_LOCK;
	default:
	throw new ArgumentException("Undefined enum constant:"+value);}

    	}

	public static SystemEventType[] VALUES {
			get {
	// A new array on each read, so changing it cannot alter Parse or the static fields.
	return new SystemEventType[] {
	UNKNOWN,SERVER_STARTING,DB_LOCK_ACQUIRED,DB_LOCK_BREAKING,DB_UPGRADE_SCRIPTS,DB_UPGRADE_SCHEMA,SERVER_STARTED,SERVER_START_FAILED,SERVER_STOPPING,SERVER_STOPPED,WATCHDOG_FATAL,WATCHDOG_DB_LOCK,};
			}
    	}

        /// <summary>
        /// _Value is the same text Parse accepts, so for each of the twelve instances
        /// Parse(x._Value) returns x.
        /// </summary>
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
    }
}

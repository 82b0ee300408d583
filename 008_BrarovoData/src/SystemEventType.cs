/*
 * Enumeration-like class with twelve fixed instances covering server start and stop, database lock
 * and upgrade steps, watchdog conditions and an unknown value. Each instance keeps its constant
 * text and a localization key built from it. Parse turns text back into the shared instance, and
 * VALUES lists all twelve in declaration order. Adding a constant means adding its static field,
 * its Parse case and its VALUES entry, since the three are maintained by hand.
 */
using System;
using Brarovo.Common;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Mappings;

namespace Brarovo.Data
{
    [DataClass("SystemEventType")]
    [EnumClass]
    public class SystemEventType : LocalizableName<SystemEventType>{

        public static SystemEventType Parse(string value) {
            // Exact, case-sensitive match on the constant text: "SERVER_STARTED" returns
            // SERVER_STARTED. "server_started", an unknown text or null reaches the default branch
            // and throws ArgumentException, whose message ends with the input.
            switch(value) {
                case "UNKNOWN" : return UNKNOWN;
                case "SERVER_STARTING" : return SERVER_STARTING;
                case "DB_LOCK_ACQUIRED" : return DB_LOCK_ACQUIRED;
                case "DB_LOCK_BREAKING" : return DB_LOCK_BREAKING;
                case "DB_UPGRADE_SCRIPTS" : return DB_UPGRADE_SCRIPTS;
                case "DB_UPGRADE_SCHEMA" : return DB_UPGRADE_SCHEMA;
                case "SERVER_STARTED" : return SERVER_STARTED;
                case "SERVER_START_FAILED" : return SERVER_START_FAILED;
                case "SERVER_STOPPING" : return SERVER_STOPPING;
                case "SERVER_STOPPED" : return SERVER_STOPPED;
                case "WATCHDOG_FATAL" : return WATCHDOG_FATAL;
                case "WATCHDOG_DB_LOCK" : return WATCHDOG_DB_LOCK;
                default: throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        private readonly string __value;
        private readonly string __nameResId;

        /// <summary>
        /// Private, so outside code cannot create further instances, and the twelve static fields
        /// remain the only ones built in C#.
        /// </summary>
        private SystemEventType(string __value) {
            this.__value = __value;
            __nameResId = "SYSTEMEVENTTYPE_NAME_" + __value;
        }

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

        /// <summary>
        /// A property rather than a field, so it is evaluated on each call after all static fields
        /// are initialized, and it returns a new array every time.
        /// </summary>
        public static SystemEventType[] VALUES { get { return new [] { UNKNOWN, SERVER_STARTING, DB_LOCK_ACQUIRED, DB_LOCK_BREAKING, DB_UPGRADE_SCRIPTS, DB_UPGRADE_SCHEMA, SERVER_STARTED, SERVER_START_FAILED, SERVER_STOPPING, SERVER_STOPPED, WATCHDOG_FATAL, WATCHDOG_DB_LOCK }; } }

        public string _Value {
            get { return __value; }
        }

        public override string NameResId {
          get { return __nameResId; }
        }

    }
}

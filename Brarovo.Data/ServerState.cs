/*
 * Models eleven server states as single shared instances. Each instance holds a key, a severity
 * number and a resource id built as "SERVERSTATE_NAME_" plus the key. The class derives from
 * LocalizableName and supplies that id through NameResId. Parse maps a key to its instance and
 * VALUES lists all eleven. The key comes from _Value, because this class itself does not override
 * ToString.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ServerState")]
    [EnumClass]
    public class ServerState : Common.Localization.LocalizableName<ServerState>
    {
        private readonly Int32 severity;
        private readonly String __value;
        private readonly String __nameResId;

        private ServerState(String __value, Int32 severity)
        {
            this.__value = __value;
            // Built once per instance; for example, NEW gets "SERVERSTATE_NAME_NEW", so renaming a
            // key also changes the resource id it needs.
            __nameResId = "SERVERSTATE_NAME_" + __value;
            this.severity = severity;
        }

        public static ServerState Parse(String value)
        {
            // Exact, case-sensitive match; null or any unknown key throws ArgumentException from
            // default.
            switch (value)
            {
                case "NEW":
                    return NEW;
                case "WAITING_LICENSE":
                    return WAITING_LICENSE;
                case "STARTING":
                    return STARTING;
                case "START_FAILED":
                    return START_FAILED;
                case "STARTED_SUCCESSFULLY":
                    return STARTED_SUCCESSFULLY;
                case "EMERGENCY":
                    return EMERGENCY;
                case "STOPPING":
                    return STOPPING;
                case "STOPPED":
                    return STOPPED;
                case "DB_SHRINKING":
                    return DB_SHRINKING;
                case "DB_SHRINK_FAILED":
                    return DB_SHRINK_FAILED;
                case "DB_SHRUNK_SUCCESSFULLY":
                    return DB_SHRUNK_SUCCESSFULLY;
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static ServerState[] VALUES
        {
            get
            {
                // Returns a new array per read; keep it, Parse and the fields in step when adding
                // a state.
                return new[]{NEW, WAITING_LICENSE, STARTING, START_FAILED, STARTED_SUCCESSFULLY, 
                             EMERGENCY, STOPPING, STOPPED, DB_SHRINKING, DB_SHRINK_FAILED, DB_SHRUNK_SUCCESSFULLY};
            }
        }

        public String _Value
        {
            get
            {
                return __value;
            }
        }

        public override String NameResId {
            get {
                return __nameResId;
            }
        }
        
        /// <summary>
        /// Severity is neither unique nor in declaration order. STARTING and DB_SHRINKING share 2,
        /// START_FAILED and DB_SHRINK_FAILED share 16, and both success states share 0, so a state
        /// cannot be recovered from its severity. Comparing states by severity ranks START_FAILED
        /// (16) above EMERGENCY (15) and WAITING_LICENSE (12) above NEW (11).
        /// </summary>
        public Int32 Severity
        {
            get { return severity; }
        }
        
        /// <summary>
        /// These fields are declared after Parse and VALUES, but as static readonly fields they are
        /// assigned during type initialization, before those members read them.
        /// </summary>
        public static readonly ServerState NEW = new ServerState("NEW", 11);

        public static readonly ServerState WAITING_LICENSE = new ServerState("WAITING_LICENSE", 12);

        public static readonly ServerState STARTING = new ServerState("STARTING", 2);

        public static readonly ServerState START_FAILED = new ServerState("START_FAILED", 16);

        public static readonly ServerState STARTED_SUCCESSFULLY = new ServerState("STARTED_SUCCESSFULLY", 0);

        public static readonly ServerState EMERGENCY = new ServerState("EMERGENCY", 15);

        public static readonly ServerState STOPPING = new ServerState("STOPPING", 5);

        public static readonly ServerState STOPPED = new ServerState("STOPPED", 6);
        
        public static readonly ServerState DB_SHRINKING = new ServerState("DB_SHRINKING", 2);

        public static readonly ServerState DB_SHRINK_FAILED = new ServerState("DB_SHRINK_FAILED", 16);

        public static readonly ServerState DB_SHRUNK_SUCCESSFULLY = new ServerState("DB_SHRUNK_SUCCESSFULLY", 0);
    }
}

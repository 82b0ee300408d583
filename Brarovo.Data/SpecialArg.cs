/*
 * Defines nine argument kinds as single shared instances. Each instance holds an upper-case key, a
 * lower-case hyphenated name, a System.Type for its value and a NotNull flag. Parse maps the key
 * to its instance, and VALUES lists all nine. ToString and _Value return the key, while Name
 * returns the hyphenated form.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("SpecialArg")]
    [EnumClass]
    public class SpecialArg
    {
        private readonly String name;
        /// <summary>
        /// Holds the type passed in, such as typeof(Nullable&lt;Int32&gt;), so Type reports the
        /// nullable form rather than Int32 itself.
        /// </summary>
        private readonly Type type;
        /// <summary>
        /// Only CLIENT_TYPE sets this true; every other constant passes false.
        /// </summary>
        private readonly Boolean notNull;
        private readonly String __value;

        private SpecialArg(String __value, String name, System.Type type, Boolean notNull)
        {
            this.__value = __value;
            this.name = name;
            this.type = type;
            this.notNull = notNull;
        }

        public static SpecialArg Parse(String value)
        {
            // Exact, case-sensitive match on the key; a hyphenated name such as "client-type" is
            // not accepted and throws.
            switch (value)
            {
                case "ENTITIES_VERSION":
                    return ENTITIES_VERSION;
                case "CLIENT_TYPE":
                    return CLIENT_TYPE;
                case "ENABLE_WARNINGS":
                    return ENABLE_WARNINGS;
                case "CLIENT_CALL_ID":
                    return CLIENT_CALL_ID;
                case "LICENSE_HASH":
                    return LICENSE_HASH;
                case "RESTRICTIONS_STATE_HASH":
                    return RESTRICTIONS_STATE_HASH;
                case "OBTAINED_LICENSE_CONNECTIONS_IDS":
                    return OBTAINED_LICENSE_CONNECTIONS_IDS;
                case "REQUEST_WATCHDOG_CHECK_RESULTS":
                    return REQUEST_WATCHDOG_CHECK_RESULTS;
                case "USE_RAW_ENTITIES":
                    return USE_RAW_ENTITIES;
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        public static SpecialArg[] VALUES
        {
            get
            {
                // Builds a new array per read; keep it in step with Parse and the fields when
                // adding a constant.
                return new[]{ENTITIES_VERSION, CLIENT_TYPE, ENABLE_WARNINGS, CLIENT_CALL_ID, LICENSE_HASH, RESTRICTIONS_STATE_HASH, OBTAINED_LICENSE_CONNECTIONS_IDS, REQUEST_WATCHDOG_CHECK_RESULTS, USE_RAW_ENTITIES};
            }
        }

        public String _Value
        {
            get
            {
                return __value;
            }
        }

        public override String ToString()
        {
            // Returns the key, for example "CLIENT_TYPE", not the Name "client-type".
            return __value;
        }

        public String Name
        {
            get
            {
                return name;
            }
        }

        public Type Type
        {
            get
            {
                return type;
            }
        }

        public Boolean NotNull
        {
            get
            {
                return notNull;
            }
        }
        
        /// <summary>
        /// Nullable value types are paired with notNull false here. The two String arguments
        /// differ, because CLIENT_TYPE is marked NotNull and OBTAINED_LICENSE_CONNECTIONS_IDS is
        /// not.
        /// </summary>
        public static readonly SpecialArg ENTITIES_VERSION = new SpecialArg("ENTITIES_VERSION", "entities-version", typeof(Nullable<Int32>), false);
        public static readonly SpecialArg CLIENT_TYPE = new SpecialArg("CLIENT_TYPE", "client-type", typeof(String), true);
        public static readonly SpecialArg ENABLE_WARNINGS = new SpecialArg("ENABLE_WARNINGS", "enable-warnings", typeof(Nullable<Boolean>), false);
        public static readonly SpecialArg CLIENT_CALL_ID = new SpecialArg("CLIENT_CALL_ID", "client-call-id", typeof(Nullable<Guid>), false);
        /// <summary>
        /// LICENSE_HASH, RESTRICTIONS_STATE_HASH and OBTAINED_LICENSE_CONNECTIONS_IDS share keys
        /// with RPCHeaders constants, but they are distinct objects of another type and cannot
        /// stand in for them.
        /// </summary>
        public static readonly SpecialArg LICENSE_HASH = new SpecialArg("LICENSE_HASH", "license-hash", typeof(Nullable<Int32>), false);
        public static readonly SpecialArg RESTRICTIONS_STATE_HASH = new SpecialArg("RESTRICTIONS_STATE_HASH", "restrictions-state-hash", typeof(Nullable<Int32>), false);
        public static readonly SpecialArg OBTAINED_LICENSE_CONNECTIONS_IDS = new SpecialArg("OBTAINED_LICENSE_CONNECTIONS_IDS", "obtained-license-connections-ids", typeof(String), false);
        public static readonly SpecialArg REQUEST_WATCHDOG_CHECK_RESULTS = new SpecialArg("REQUEST_WATCHDOG_CHECK_RESULTS", "request-watchdog-check-results", typeof(Nullable<Boolean>), false);
        public static readonly SpecialArg USE_RAW_ENTITIES = new SpecialArg("USE_RAW_ENTITIES", "use-raw-entities", typeof(Nullable<Boolean>), false);
    }
}

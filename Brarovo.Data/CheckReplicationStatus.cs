/*
 * Models a closed set of four status values as a class with a private constructor and static
 * readonly instances, so each value exists once and can be compared by reference. Parse maps the
 * exact upper-case key to its instance, and VALUES returns all four. ToString and _Value give the
 * key back, while LegacyName gives a second string for each value.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CheckReplicationStatus")]
    [EnumClass]
    public class CheckReplicationStatus
    {
        private readonly String legacyName;
        private readonly String __value;

        private CheckReplicationStatus(String __value, String legacyName)
        {
            this.__value = __value;
            this.legacyName = legacyName;
        }

        public static CheckReplicationStatus Parse(String value)
        {
            // Matching is exact and case-sensitive: "required" or null matches no case, reaches
            // default and throws ArgumentException.
            switch (value)
            {
                case "REQUIRED":
                    return REQUIRED;
                case "SCHEDULED":
                    return SCHEDULED;
                case "ALLOWED":
                    return ALLOWED;
                case "DENIED":
                    return DENIED;
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a new array on each read, so changing the returned array does not affect the
        /// instances; adding a constant means updating this list and Parse together.
        /// </summary>
        public static CheckReplicationStatus[] VALUES
        {
            get
            {
                return new[]
                {
                    REQUIRED, SCHEDULED, ALLOWED, DENIED
                };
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
            return __value;
        }

        public String LegacyName
        {
            get
            {
                return legacyName;
            }
        }

        /// <summary>
        /// REQUIRED and SCHEDULED share the LegacyName "required", so LegacyName cannot tell them
        /// apart; ALLOWED maps to "true" and DENIED maps to "false".
        /// </summary>
        public static readonly CheckReplicationStatus REQUIRED = new CheckReplicationStatus("REQUIRED", "required");

        public static readonly CheckReplicationStatus SCHEDULED = new CheckReplicationStatus("SCHEDULED", "required");

        public static readonly CheckReplicationStatus ALLOWED = new CheckReplicationStatus("ALLOWED", "true");

        public static readonly CheckReplicationStatus DENIED = new CheckReplicationStatus("DENIED", "false");
    }
}

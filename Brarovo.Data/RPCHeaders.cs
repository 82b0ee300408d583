/*
 * Defines a fixed set of seventeen header constants, each pairing an upper-case key with a header
 * name string. Parse turns a key back into its single shared instance, VALUES lists every instance
 * in declaration order, and Name supplies the header string. ToString and _Value return the key,
 * not the header name, so code that needs the header string must read Name.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("RPCHeaders")]
    [EnumClass]
    public class RPCHeaders
    {
        private readonly String name;
        private readonly String __value;

        private RPCHeaders(String __value, String name)
        {
            this.__value = __value;
            this.name = name;
        }

        /// <summary>
        /// Parses the key such as "LOGIN", not the header name; passing "X-Brarovo-LoginName"
        /// throws.
        /// </summary>
        public static RPCHeaders Parse(String value)
        {
            // Matching is exact and case-sensitive; null, a lower-case key or any unknown key
            // falls through to default.
            switch (value)
            {
                case "LOGIN":
                    return LOGIN;
                case "PASSWORD_HASH":
                    return PASSWORD_HASH;
                case "BACK_VERSION":
                    return BACK_VERSION;
                case "PROTOCOL_VERSION":
                    return PROTOCOL_VERSION;
                case "PROTOCOL_CHANGES":
                    return PROTOCOL_CHANGES;
                case "EDITION":
                    return EDITION;
                case "TERMINAL_ID":
                    return TERMINAL_ID;
                case "TERMINAL_TOKEN":
                    return TERMINAL_TOKEN;
                case "AUTH_TYPE":
                    return AUTH_TYPE;
                case "AUTH_RESULT":
                    return AUTH_RESULT;
                case "FRONT_LOGINED_USER_ID":
                    return FRONT_LOGINED_USER_ID;
                case "FRONT_LOGGED_IN_USER_ID":
                    return FRONT_LOGGED_IN_USER_ID;
                case "CORRELATION_ID":
                    return CORRELATION_ID;
                case "LICENSE_HASH":
                    return LICENSE_HASH;
                case "RESTRICTIONS_STATE_HASH":
                    return RESTRICTIONS_STATE_HASH;
                case "OBTAINED_LICENSE_CONNECTIONS_IDS":
                    return OBTAINED_LICENSE_CONNECTIONS_IDS;
                case "SERVER_VERSION":
                    return SERVER_VERSION;
                default:
                    // The message includes the rejected value; for null, the concatenation adds an
                    // empty string, so the message ends after the colon.
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Returns a new array on each read, in the same order as the fields below; adding a
        /// constant means updating this list, Parse and the fields together.
        /// </summary>
        public static RPCHeaders[] VALUES
        {
            get
            {
                return new[]{LOGIN, PASSWORD_HASH, BACK_VERSION, PROTOCOL_VERSION, PROTOCOL_CHANGES, EDITION, TERMINAL_ID, TERMINAL_TOKEN, AUTH_TYPE, AUTH_RESULT, FRONT_LOGINED_USER_ID, FRONT_LOGGED_IN_USER_ID, CORRELATION_ID, LICENSE_HASH, RESTRICTIONS_STATE_HASH, OBTAINED_LICENSE_CONNECTIONS_IDS, SERVER_VERSION};
            }
        }

        public String _Value
        {
            get
            {
                return __value;
            }
        }

        /// <summary>
        /// Returns the key, for example "LOGIN" for LOGIN, while Name returns "X-Brarovo-LoginName"
        /// for the same instance.
        /// </summary>
        public override String ToString()
        {
            return __value;
        }

        public String Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Because the constructor is private, these fields are the only instances, and each Parse
        /// call for a key returns the same object.
        /// </summary>
        public static readonly RPCHeaders LOGIN = new RPCHeaders("LOGIN", "X-Brarovo-LoginName");
        public static readonly RPCHeaders PASSWORD_HASH = new RPCHeaders("PASSWORD_HASH", "X-Brarovo-PasswordHash");
        public static readonly RPCHeaders BACK_VERSION = new RPCHeaders("BACK_VERSION", "X-Brarovo-BackVersion");
        /// <summary>
        /// Header names do not follow one pattern: some use extra hyphens, such as
        /// "X-Brarovo-Protocol-Version" or "X-Brarovo-License-Hash", so read Name rather than
        /// building the string from the key.
        /// </summary>
        public static readonly RPCHeaders PROTOCOL_VERSION = new RPCHeaders("PROTOCOL_VERSION", "X-Brarovo-Protocol-Version");
        public static readonly RPCHeaders PROTOCOL_CHANGES = new RPCHeaders("PROTOCOL_CHANGES", "X-Brarovo-Protocol-Changes");
        /// <summary>
        /// Key and name differ in wording here, because EDITION maps to "X-Brarovo-ServerEdition".
        /// </summary>
        public static readonly RPCHeaders EDITION = new RPCHeaders("EDITION", "X-Brarovo-ServerEdition");
        public static readonly RPCHeaders TERMINAL_ID = new RPCHeaders("TERMINAL_ID", "X-Brarovo-TerminalId");
        public static readonly RPCHeaders TERMINAL_TOKEN = new RPCHeaders("TERMINAL_TOKEN", "X-Brarovo-TerminalToken");
        public static readonly RPCHeaders AUTH_TYPE = new RPCHeaders("AUTH_TYPE", "X-Brarovo-AuthType");
        public static readonly RPCHeaders AUTH_RESULT = new RPCHeaders("AUTH_RESULT", "X-Brarovo-AuthResult");
        /// <summary>
        /// FRONT_LOGINED_USER_ID and FRONT_LOGGED_IN_USER_ID are distinct instances with distinct
        /// header names; Parse and VALUES treat them as two separate entries.
        /// </summary>
        public static readonly RPCHeaders FRONT_LOGINED_USER_ID = new RPCHeaders("FRONT_LOGINED_USER_ID", "X-Brarovo-FrontLoginedUserId");
        public static readonly RPCHeaders FRONT_LOGGED_IN_USER_ID = new RPCHeaders("FRONT_LOGGED_IN_USER_ID", "X-Brarovo-FrontLoggedInUserId");
        public static readonly RPCHeaders CORRELATION_ID = new RPCHeaders("CORRELATION_ID", "X-Brarovo-CorrelationId");
        public static readonly RPCHeaders LICENSE_HASH = new RPCHeaders("LICENSE_HASH", "X-Brarovo-License-Hash");
        public static readonly RPCHeaders RESTRICTIONS_STATE_HASH = new RPCHeaders("RESTRICTIONS_STATE_HASH", "X-Brarovo-RestrictionsState-Hash");
        /// <summary>
        /// This key does not match its header name, which is "X-Brarovo-ConnectionTokens", so a
        /// lookup by header name cannot be derived from the key.
        /// </summary>
        public static readonly RPCHeaders OBTAINED_LICENSE_CONNECTIONS_IDS = new RPCHeaders("OBTAINED_LICENSE_CONNECTIONS_IDS", "X-Brarovo-ConnectionTokens");
        public static readonly RPCHeaders SERVER_VERSION = new RPCHeaders("SERVER_VERSION", "X-Brarovo-ServerVersion");
    }
}

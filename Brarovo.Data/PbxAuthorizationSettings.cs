/*
 * Holds the login, password and additional number for PBX authorization as three plain string
 * properties. Each field starts as null, and each setter stores the value exactly as given, with
 * no validation or trimming.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("PbxAuthorizationSettings")]
    public class PbxAuthorizationSettings {
        private String login;
        private String password;
        private String additionalNumber;

        public String Login {
            get {
                return login;
            }
            set {
                login = value;
            }
        }

        public String Password {
            get {
                return password;
            }
            set {
                password = value;
            }
        }

        public String AdditionalNumber {
            get {
                return additionalNumber;
            }
            set {
                additionalNumber = value;
            }
        }
    }
}

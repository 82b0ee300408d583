/*
 * A data holder that describes a server: its name, edition, version and state, the computer the
 * information was read from, and the protocol, address, sub-URL and TCP port for reaching it, plus
 * an IsPresent flag. All members are plain string, int and bool properties with no checks, so any
 * string may be null and port defaults to 0. The public constructor sets only name, version and
 * computer name; everything else must be assigned through the properties afterwards.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass( "ServerInfo" )]
    public class ServerInfo {

        /// <summary>
        /// Наименование сервера.
        /// </summary>
        private string serverName;

        /// <summary>
        /// Редакция сервера.
        /// </summary>
        private string edition;

        /// <summary>
        /// Версия сервера.
        /// </summary>
        private string version;

        /// <summary>
        /// Имя компьютера с которого была считана информация.
        /// </summary>
        private string computerName;

        /// <summary>
        /// Состояние базы.
        /// </summary>
        private string serverState;

        /// <summary>
        /// Протокол связи.
        /// </summary>
        private string protocol;

        /// <summary>
        /// Адрес сервера.
        /// </summary>
        private string serverAddr;

        /// <summary>
        /// Дополнительный путь в адресе сервера.
        /// </summary>
        private string serverSubUrl;

        /// <summary>
        /// TCP-порт на котором работает сервер.
        /// </summary>
        [HasDefaultValue]
        private int port;

        /// <summary>
        /// Marked Obsolete, so the compiler warns C# callers; all fields stay null, 0 or false.
        /// </summary>
        [Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
        public ServerInfo() { }

        /// <summary>
        /// Edition, state, protocol, address, sub-URL and port are left unset here: the strings are
        /// null, port is 0 and IsPresent is false.
        /// </summary>
        public ServerInfo( string serverName, string version, string computerName ) {
            this.serverName = serverName;
            this.version = version;
            this.computerName = computerName;
        }

        public string ServerName {
            get {
                return serverName;
            }
            set {
                serverName = value;
            }
        }

        public string Edition {
            get {
                return edition;
            }
            set {
                edition = value;
            }
        }

        public string Version {
            get {
                return version;
            }
            set {
                version = value;
            }
        }

        public string ComputerName {
            get {
                return computerName;
            }
            set {
                computerName = value;
            }
        }

        /// <summary>
        /// A free-form string; this class does not restrict which states it may hold.
        /// </summary>
        public string ServerState {
            get {
                return serverState;
            }
            set {
                serverState = value;
            }
        }

        public string Protocol {
            get {
                return protocol;
            }
            set {
                protocol = value;
            }
        }

        /// <summary>
        /// There is no range check, so a value outside 0–65535 is stored as is.
        /// </summary>
        public int Port {
            get {
                return port;
            }
            set {
                port = value;
            }
        }

        /// <summary>
        /// Признак присутствия сервера.
        /// </summary>
        [HasDefaultValue]
        private bool isPresent;

        /// <summary>
        /// This defaults to false, so an instance reads as absent until it is set.
        /// </summary>
        public bool IsPresent {
            get { return isPresent; }
            set { isPresent = value; }
        }

        /// <summary>
        /// Address and sub-URL are kept apart, and nothing here joins them with protocol or port
        /// into one address.
        /// </summary>
        public string ServerAddr {
            get {
                return serverAddr;
            }
            set {
                serverAddr = value;
            }
        }

        public string ServerSubUrl {
            get {
                return serverSubUrl;
            }
            set {
                serverSubUrl = value;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Settings of one connection to an EGAIS transport module.
    /// </summary>
    [DataClass("EgaisConnectionSettings")]
    public class EgaisConnectionSettings
    {
        private string fsRarId;
        private string name;
        private Guid? terminalId;
        private HashSet<Guid> allowedTerminals;

        /// <summary>
        /// The organisation's id in the register (FSRAR ID) the module works for.
        /// </summary>
        public string FsRarId
        {
            get { return fsRarId; }
            set { fsRarId = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// The terminal the transport module runs on; null when none is set.
        /// </summary>
        public Guid? TerminalId
        {
            get { return terminalId; }
            set { terminalId = value; }
        }

        /// <summary>
        /// The terminals allowed to use the connection.
        /// </summary>
        public HashSet<Guid> AllowedTerminals
        {
            get { return allowedTerminals; }
            set { allowedTerminals = value; }
        }
    }
}

// Stand-in for Brarovo.Licensing.Client.ConnectionInfo: a licence slot this terminal holds.
using System;

namespace Brarovo.Licensing.Client
{
    public sealed class ConnectionInfo
    {
        public ConnectionInfo(int moduleId, Guid connectionId, bool isLocal)
        {
            ModuleId = moduleId;
            ConnectionId = connectionId;
            IsLocal = isLocal;
        }

        public int ModuleId { get; }

        public Guid ConnectionId { get; }

        /// <summary>
        /// True when the slot was given out by this terminal's own licence rather than the server's.
        /// </summary>
        public bool IsLocal { get; }
    }
}

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks EGAIS documents that a terminal locks while it works on them.
    /// </summary>
    [DataClass("EgaisTerminalLockable")]
    public interface EgaisTerminalLockable
    {
    }
}

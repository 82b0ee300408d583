// Stand-in for the option enums of System.Data.SqlServerCe (SQL Server Compact).
using System;

namespace System.Data.SqlServerCe
{
    /// <summary>How a result set may be used.</summary>
    [Flags]
    public enum ResultSetOptions
    {
        None = 0,
        Updatable = 1,
        Scrollable = 2,
        Sensitive = 4,
        Insensitive = 8
    }

    /// <summary>Where <see cref="SqlCeResultSet.Seek"/> puts the cursor, relative to the rows matching the key.</summary>
    public enum DbSeekOptions
    {
        FirstEqual = 1,
        LastEqual = 2,
        AfterEqual = 3,
        After = 4,
        BeforeEqual = 5,
        Before = 6
    }

    /// <summary>When a commit is flushed to the database file.</summary>
    public enum CommitMode
    {
        Deferred = 0,
        Immediate = 1
    }

    public enum VerifyOption
    {
        Default = 0,
        Enhanced = 1
    }

    public enum RepairOption
    {
        DeleteCorruptedRows = 0,
        RecoverCorruptedRows = 1,
        RecoverAllPossibleRows = 2,
        RecoverAllOrFail = 3
    }
}

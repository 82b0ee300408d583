// Stand-in for BLToolkit.Data.Sql.ISqlExpression: a piece of SQL with its value type.
using System;

namespace BLToolkit.Data.Sql
{
    public interface ISqlExpression
    {
        Type SystemType { get; }

        int Precedence { get; }
    }
}

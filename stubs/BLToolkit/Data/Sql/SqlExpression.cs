// Stand-in for BLToolkit.Data.Sql.SqlExpression: SQL text whose {0}, {1}... are filled by its
// parameters' SQL.
using System;
using System.Linq;

namespace BLToolkit.Data.Sql
{
    public class SqlExpression : ISqlExpression
    {
        public SqlExpression(Type systemType, string expr, int precedence, params ISqlExpression[] parameters)
        {
            SystemType = systemType;
            Expr = expr ?? throw new ArgumentNullException(nameof(expr));
            Precedence = precedence;
            Parameters = parameters ?? new ISqlExpression[0];
        }

        public Type SystemType { get; }

        public string Expr { get; }

        public int Precedence { get; }

        public ISqlExpression[] Parameters { get; }

        public override string ToString() => string.Format(Expr, Parameters.Select(p => (object)p.ToString()).ToArray());
    }
}

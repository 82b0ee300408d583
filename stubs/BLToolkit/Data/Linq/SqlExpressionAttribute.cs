// Stand-in for BLToolkit's SQL expression attribute (BLToolkit.Data.Linq): marks a method that a
// query turns into the given SQL for one SQL provider.
using System;
using System.Reflection;
using BLToolkit.Data.Sql;
using BLToolkit.Reflection;

namespace BLToolkit.Data.Linq
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public class SqlExpressionAttribute : Attribute
    {
        /// <summary>The highest precedence: the expression never needs brackets.</summary>
        public const int PrimaryPrecedence = 100;

        public SqlExpressionAttribute(string sqlProvider, string expression)
        {
            SqlProvider = sqlProvider;
            Expression = expression;
        }

        /// <summary>The provider this SQL is for; null for any.</summary>
        public string SqlProvider { get; }

        /// <summary>The SQL text; {0}, {1}... stand for the arguments.</summary>
        public string Expression { get; set; }

        /// <summary>Whether the method can only run as SQL, never in memory.</summary>
        public bool ServerSideOnly { get; set; }

        public int Precedence { get; set; } = PrimaryPrecedence;

        public virtual ISqlExpression GetExpression(MemberInfo member, params ISqlExpression[] args) =>
            new SqlExpression(TypeHelper.GetMemberType(member), Expression, Precedence, ConvertArgs(member, args));

        /// <summary>The arguments in the order the expression uses them.</summary>
        protected ISqlExpression[] ConvertArgs(MemberInfo member, ISqlExpression[] args) => args;
    }
}

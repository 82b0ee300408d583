// Stand-in for the delete extensions of BLToolkit.Data.Linq: deletes the rows of a table, all or
// those a predicate picks. The predicate compares mapped members with values (==, !=, <, <=, >, >=,
// joined by && and ||); each value becomes a parameter, converted by the mapping schema.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using BLToolkit.Data.DataProvider;
using BLToolkit.Mapping;

namespace BLToolkit.Data.Linq
{
    public static class LinqExtensions
    {
        public static int Delete<T>(this Table<T> table) where T : class =>
            table.DbManager.SetCommand("DELETE FROM " + table.QuotedName).ExecuteNonQuery();

        public static int Delete<T>(this Table<T> table, Expression<Func<T, bool>> predicate) where T : class
        {
            var db = table.DbManager;
            var parameters = new List<object>();
            var where = new WhereBuilder(db, table.ObjectMapper, predicate.Parameters[0], parameters).Build(predicate.Body);
            return db.SetCommand("DELETE FROM " + table.QuotedName + " WHERE " + where,
                    parameters.Select((value, i) => db.Parameter((string)db.DataProvider.Convert("p" + i, ConvertType.NameToQueryParameter), value)).ToArray())
                .ExecuteNonQuery();
        }

        private sealed class WhereBuilder
        {
            private static readonly Dictionary<ExpressionType, string> Operators = new Dictionary<ExpressionType, string>
            {
                [ExpressionType.Equal] = "=", [ExpressionType.NotEqual] = "<>",
                [ExpressionType.LessThan] = "<", [ExpressionType.LessThanOrEqual] = "<=",
                [ExpressionType.GreaterThan] = ">", [ExpressionType.GreaterThanOrEqual] = ">="
            };

            private readonly DbManager db;
            private readonly ObjectMapper mapper;
            private readonly ParameterExpression row;
            private readonly List<object> parameters;

            public WhereBuilder(DbManager db, ObjectMapper mapper, ParameterExpression row, List<object> parameters)
            {
                this.db = db;
                this.mapper = mapper;
                this.row = row;
                this.parameters = parameters;
            }

            public string Build(Expression expression)
            {
                expression = Unwrap(expression);
                if (expression is BinaryExpression binary)
                {
                    if (binary.NodeType == ExpressionType.AndAlso || binary.NodeType == ExpressionType.OrElse)
                        return "(" + Build(binary.Left) + (binary.NodeType == ExpressionType.AndAlso ? " AND " : " OR ") + Build(binary.Right) + ")";
                    if (Operators.TryGetValue(binary.NodeType, out var op))
                    {
                        var left = Column(binary.Left);
                        var right = Column(binary.Right);
                        if (left != null && right != null)
                            return Field(left) + " " + op + " " + Field(right);
                        if (left == null && right == null)
                            throw Unsupported(binary);
                        var column = left ?? right;
                        var value = Evaluate(left != null ? binary.Right : binary.Left);
                        if (op == "=" || op == "<>")
                        {
                            if (value == null)
                                return Field(column) + (op == "=" ? " IS NULL" : " IS NOT NULL");
                        }
                        else if (left == null)
                        {
                            op = op.Replace('<', '!').Replace('>', '<').Replace('!', '>');
                        }

                        return Field(column) + " " + op + " " + Parameter(column, value);
                    }
                }

                if (Column(expression) is MemberMapper flag && flag.Type == typeof(bool))
                    return Field(flag) + " = " + Parameter(flag, true);
                if (expression is UnaryExpression not && not.NodeType == ExpressionType.Not)
                    return "NOT " + Build(not.Operand);
                throw Unsupported(expression);
            }

            private MemberMapper Column(Expression expression) =>
                Unwrap(expression) is MemberExpression member && Unwrap(member.Expression) == row
                    ? mapper.FirstOrDefault(m => m.MemberName == member.Member.Name) ?? throw Unsupported(expression)
                    : null;

            private string Field(MemberMapper column) => (string)db.DataProvider.Convert(column.Name, ConvertType.NameToQueryField);

            private string Parameter(MemberMapper column, object value)
            {
                parameters.Add(db.MappingSchema.ConvertParameterValue(value, column.Type));
                return (string)db.DataProvider.Convert("p" + (parameters.Count - 1), ConvertType.NameToQueryParameter);
            }

            private static object Evaluate(Expression expression) =>
                Expression.Lambda(Unwrap(expression)).Compile().DynamicInvoke();

            private static Expression Unwrap(Expression expression)
            {
                while (expression is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                    expression = unary.Operand;
                return expression;
            }

            private static NotSupportedException Unsupported(Expression expression) =>
                new NotSupportedException("The predicate cannot be turned into SQL: " + expression);
        }
    }
}

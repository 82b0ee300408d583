/*
 * Builds search query text from a tree of query objects. Leaf matches format as {property names} :
 * "value", with a trailing * for prefix search; AND and OR nodes join their operands' text with
 * the operator name. Each composite sets itself as Parent of its operands at construction, and
 * ToString reads that link to decide whether to wrap an OR group in brackets, so the tree must be
 * assembled before it is rendered. For example, AND of a phone match "7495" and an OR of two name
 * matches renders as {TelephoneNumber} : "7495" AND ({Name} : "Jack" OR {Name} : "Tin").
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Search
{
    /// <summary> Строка поискового запроса </summary>
    /// <example> {TelephoneNumber} : "7495" AND ({Name} : "Jack" OR {Name} : "Tin") </example>
    public static class SearchQuery
    {
        // Create the new query if it is multi fields query
        public static SearchQuery<T> CreateQuery<T>(string value, bool prefix, params string[] propertyNames)
        {
            // With no property names the match renders as just the quoted value, for example
            // "Jack" or "Jack"* with prefix.
            return new SearchQuery<T>.MatchQuery(value, prefix, propertyNames);
        }
        
        public static SearchQuery<T> CreateOr<T>(IReadOnlyCollection<SearchQuery<T>> values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));

            // The collection is checked for null here and again in the composite constructor; an
            // empty collection is accepted and renders as an empty string.
            return new SearchQuery<T>.BinaryOperatorQuery.OrQuery(values);
        }

        public static SearchQuery<T> CreateAnd<T>(IReadOnlyCollection<SearchQuery<T>> values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));

            return new SearchQuery<T>.BinaryOperatorQuery.AndQuery(values);
        }

        public static SearchQuery<T> CreateQuery<T>(bool value, string propertyName)
        {
            // Booleans are matched as the strings "1" and "0", exact rather than prefix, so true
            // on Active renders {Active} : "1".
            return new SearchQuery<T>.MatchQuery(value ? "1" : "0", false, propertyName);
        }
    }

    public abstract class SearchQuery<T>
    {
        public abstract override string ToString();

        internal sealed class MatchQuery : SearchQuery<T>
        {
            private readonly string query;

            public MatchQuery(string value, bool prefix, params string[] propertyNames)
            {
                var sbAppender = new StringBuilder();
                // Null or empty property names leave out the field part; several names are joined
                // by spaces inside one pair of braces.
                if (propertyNames?.Length > 0)
                    sbAppender.Append("{").AppendJoin(" ", propertyNames).Append("} : ");

                sbAppender.Append("\"" + value + "\"");
                if (prefix)
                    sbAppender.Append("*");

                query = sbAppender.ToString();
            }

            public override string ToString()
            {
                return query;
            }
        }
        
        internal abstract class BinaryOperatorQuery : SearchQuery<T>
        {
            private readonly IReadOnlyList<SearchQuery<T>> operands;

            protected abstract string OperatorName { get; }

            /// <summary>
            /// Private, so only the nested And and Or classes can derive from it. Assigning Parent
            /// here means an operand placed in two composites keeps only the last one as its
            /// parent.
            /// </summary>
            private BinaryOperatorQuery(IReadOnlyCollection<SearchQuery<T>> args)
            {
                if (args == null)
                    throw new ArgumentNullException(nameof(args));

                foreach (var arg in args)
                {
                    arg.Parent = this;
                }

                operands = args.ToList();
            }

            public override string ToString()
            {
                var sb = new StringBuilder();
                var numOperands = operands.Count;
                if (numOperands > 0)
                {
                    // Operands render through their own ToString, so nested composites render
                    // recursively; n operands give n-1 operator insertions.
                    sb.Append(operands[0]);
                    for (int i = 1; i < numOperands; i++)
                    {
                        // Append operator
                        sb.Append($" {OperatorName} {operands[i]}");
                    }

                    // Bracketing is decided only for non-empty composites and only from this
                    // node's own parent, set when this node was passed to an enclosing composite.
                    if (IsNeedBrackets(this, Parent))
                        SetBrackets(sb);
                }

                return sb.ToString();
            }

            /// <summary>
            /// Only an OR directly under an AND gets brackets; AND under OR, or a node of the same
            /// kind under itself, stays bare.
            /// </summary>
            private static bool IsNeedBrackets(SearchQuery<T> item, SearchQuery<T> parent)
                => item is OrQuery && parent is AndQuery;

            private static void SetBrackets(StringBuilder sb)
            {
                // The second insert uses the length after the opening bracket is added, so the
                // closing bracket lands at the very end.
                sb
                    .Insert(0, "(")
                    .Insert(sb.Length, ")");
            }

            internal sealed class AndQuery : BinaryOperatorQuery
            {
                protected override string OperatorName { get; } = "AND";

                public AndQuery(IReadOnlyCollection<SearchQuery<T>> args) : base(args)
                {
                }
            }

            internal sealed class OrQuery : BinaryOperatorQuery
            {
                protected override string OperatorName { get; } = "OR";

                public OrQuery(IReadOnlyCollection<SearchQuery<T>> args) : base(args)
                {
                }
            }
        }

        /// <summary>
        /// Null for a root query; set only by the composite constructor, and read only to decide
        /// bracketing.
        /// </summary>
        private SearchQuery<T> Parent { get; set; }

        protected SearchQuery()
        {
        }
    }
}
